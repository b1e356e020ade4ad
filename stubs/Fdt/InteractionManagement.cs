// Stand-in for the FDT 2 deployment and interaction management types (Fdt.Deployment, Fdt.InteractionManagement).
using System;
using System.Runtime.Serialization;
using Fdt.Dtm;
using Fdt.Dtm.Ui;

namespace Fdt.Deployment
{
    [Serializable]
    public class AssemblyInfo
    {
        public string Path { get; set; }

        public string Name { get; set; }
    }

    [Serializable]
    public class DynamicClassReference
    {
        public AssemblyInfo AssemblyInfo { get; set; }

        public string ClassName { get; set; }
    }
}

namespace Fdt.InteractionManagement
{
    [Serializable]
    public class DtmObjectLoadingInfo
    {
        public Deployment.DynamicClassReference DtmObjectRef { get; set; }

        public string DtmRootPath { get; set; }
    }

    public interface IInteractionManager
    {
        void Initialize(bool loadDtmsInSeparateAppDomain);

        IDtm LoadDtm(DtmObjectLoadingInfo objectLoadingInfo);

        IDtmInfoBuilder LoadDtmInfoBuilder(DtmObjectLoadingInfo objectLoadingInfo);

        IStaticFunction LoadStaticFunction(DtmObjectLoadingInfo objectLoadingInfo);

        IDtmUiFunction LoadDtmUiFunction(DtmObjectLoadingInfo objectLoadingInfo);
    }

    [Serializable]
    [DataContract(Namespace = "http://fdt.org/InteractionManagement")]
    public class InteractionManagerConfiguration
    {
    }
}

namespace Fdt.InteractionManagement.Configuration
{
    public static class InteractionManagerConfigLoader
    {
        public static InteractionManagerConfiguration LoadConfiguration()
        {
            return new InteractionManagerConfiguration();
        }
    }
}
