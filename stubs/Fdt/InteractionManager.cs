// Stand-in for the FDT container's interaction manager (OEMFDTContainer.Runtime): loads the DTM class that a
// DtmObjectLoadingInfo names from its assembly (path, else name) and hands it out as the interface asked for.
using System;
using System.IO;
using System.Reflection;
using Fdt.Dtm;
using Fdt.Dtm.Ui;
using Fdt.InteractionManagement;

namespace OEMFDTContainer.Runtime.Fdt2Runtime.InteractionManagers
{
    public class InteractionManager : IInteractionManager
    {
        public InteractionManager()
        {
        }

        public InteractionManager(InteractionManagerConfiguration configuration)
        {
        }

        public void Initialize(bool loadDtmsInSeparateAppDomain)
        {
        }

        public IDtm LoadDtm(DtmObjectLoadingInfo objectLoadingInfo)
        {
            return Load(objectLoadingInfo) as IDtm;
        }

        public IDtmInfoBuilder LoadDtmInfoBuilder(DtmObjectLoadingInfo objectLoadingInfo)
        {
            return Load(objectLoadingInfo) as IDtmInfoBuilder;
        }

        public IStaticFunction LoadStaticFunction(DtmObjectLoadingInfo objectLoadingInfo)
        {
            return Load(objectLoadingInfo) as IStaticFunction;
        }

        public IDtmUiFunction LoadDtmUiFunction(DtmObjectLoadingInfo objectLoadingInfo)
        {
            return Load(objectLoadingInfo) as IDtmUiFunction;
        }

        private static object Load(DtmObjectLoadingInfo objectLoadingInfo)
        {
            var assemblyInfo = objectLoadingInfo.DtmObjectRef.AssemblyInfo;
            Assembly assembly = !string.IsNullOrEmpty(assemblyInfo.Path)
                                    ? Assembly.LoadFrom(assemblyInfo.Path)
                                    : Assembly.Load(assemblyInfo.Name);

            if (string.IsNullOrEmpty(objectLoadingInfo.DtmRootPath))
            {
                objectLoadingInfo.DtmRootPath = Path.GetDirectoryName(new Uri(assembly.CodeBase).LocalPath);
            }

            Type type = assembly.GetType(objectLoadingInfo.DtmObjectRef.ClassName, true);
            return Activator.CreateInstance(type);
        }
    }
}
