/*
 * Resolves an assembly-qualified type name. Assemblies already loaded in the current domain are
 * preferred, and Assembly.Load is used only when none matches.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Cynorix.ClrExtension.Common
{
    internal static class TypeParser
    {
        public static Type GetType(string assemblyQualifiedName)
        {
            // throwOnError is true, so an unknown type name throws instead of returning null.
            return Type.GetType(assemblyQualifiedName, FindAssembly, null, true);
        }

        private static Assembly FindAssembly(AssemblyName assemblyName)
        {
            // The match is on the exact full name, including version, culture and public key
            // token, so a loaded assembly with another version is not reused.
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(it => it.FullName == assemblyName.FullName)
                   ?? Assembly.Load(assemblyName);
        }
    }
}
