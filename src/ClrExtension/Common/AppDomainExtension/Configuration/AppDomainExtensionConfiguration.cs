/*
 * Serializable data contract that carries one setting, the AppDomainCreationMode choosing between
 * the two creation modes.
 */
using System.Runtime.Serialization;

namespace Cynorix.ClrExtension.Common.AppDomainExtension.Configuration
{
    internal enum AppDomainCreationMode
    {
        CreateFrame,
        CreateAppDomainPerDtmUi
    }

    [DataContract]
    internal class AppDomainExtensionConfiguration
    {
        [DataMember]
        public AppDomainCreationMode AppDomainCreationMode { get; set; }
    }
}
