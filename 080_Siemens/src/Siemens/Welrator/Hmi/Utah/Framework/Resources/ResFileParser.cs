using System;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
    #region Class ResFileParser (DPI reviewed 21.09.2006)

    /// <summary>
    /// The ResFileParser is used to get the ResouceManager to be used for the
    /// current assembly. It checks if the resources folder lies on the same level
    /// for the main project or somewhere else (even in the same file it was called with).
    ///  <para>
    ///  ResFileParser offers two methods for that. The recommended one
    ///  is <see cref="ResFileParser.GetResourceManager(System.Reflection.Assembly,System.Type)">
    ///  GetResourceManager(Assembly clientAssembly, Type callerType)</see>
    /// </para>
    /// <para>
    ///  and the obsolete one: <see cref="ResFileParser.GetResourceManager">
    ///  GetResourceManager(Type t)</see>
    ///</para>  
    /// <para>Note: both methods do not inspect the baseclass of the class given as parameter
    /// but the type itself.</para> 
    /// </summary>
    public class ResFileParser
    {
        static string resourceExtension = ".resources";

        string shortFileName; //This is something like classname.resources
        string fullFileName; //This is something like assemblyname.classname.resources
        string[] names;	//Contains the manifest resource names written by the compiler

        /// <summary>
        /// Returns the resource manager for the resources of the given type,
        /// looked up among the manifest resources of the type's assembly.
        /// </summary>
        /// <param name="t">The type whose resources are to be used.</param>
        /// <returns>The resource manager for the resources of <paramref name="t"/>.</returns>
        public System.Resources.ResourceManager GetResourceManager(System.Type t)
        {
            // Resource names are matched by the type's short name only, so two types with the same
            // name in different namespaces can resolve to the same file.
            Assembly clientAssembly = System.Reflection.Assembly.GetAssembly(t);
            string[] manifestResNames = GetManifestResNames(clientAssembly);
            return new System.Resources.ResourceManager(
                          GetResFileBaseName(manifestResNames, t.Name), clientAssembly);
        }

        /// <summary>
        /// Returns the resource manager to be used.
        /// </summary>
        /// <param name="clientAssembly">The assembly of the caller</param>
        /// <param name="callerType">The type of the caller (one object of this type will be part of this assembly</param>
        /// <returns></returns>
        public System.Resources.ResourceManager GetResourceManager(Assembly clientAssembly, Type callerType)
        {
            string manifestName = string.Empty;
            Initialize(clientAssembly, callerType);
            manifestName = GetFileName();
            // The pattern is a regex, so '.' matches any character. It removes every match, not
            // only the extension at the end.
            Regex r = new Regex(".resources");
            manifestName = r.Replace(manifestName, "");
            // If no name matched, the base name is empty and the ResourceManager fails when it is
            // asked for a resource.
            return new System.Resources.ResourceManager(manifestName, clientAssembly);
        }
        

        private void Initialize(Assembly clientAssembly, Type callerType)
        {
            // The short name and the full name are both lowercased with the invariant culture, so
            // the match ignores case.
            shortFileName = callerType.Name.ToLower(XmlDataSupplier.InvariantCultureInfo) + resourceExtension;
            fullFileName = clientAssembly.GetName().Name.ToLower(XmlDataSupplier.InvariantCultureInfo) + "." +
                                         callerType.Name.ToLower(XmlDataSupplier.InvariantCultureInfo) + resourceExtension;
            names = GetManifestResNames(clientAssembly);
        }

        private string[] GetManifestResNames(Assembly clientAssembly)
        {
            return clientAssembly.GetManifestResourceNames();
        }

        private string GetFileName()
        {
            // The first name that equals or ends with ".<type>.resources" wins, so the order of
            // the manifest names decides between duplicates.
            for (int index = 0; index < names.Length; index++)
            {
                if (names[index].ToLower(XmlDataSupplier.InvariantCultureInfo).Equals(shortFileName))
                    return names[index];

                if (names[index].ToLower(XmlDataSupplier.InvariantCultureInfo).EndsWith("." + shortFileName))
                    return names[index];
            }
            return string.Empty;
        }

        private string GetResFileBaseName(string[] names, string shortFileName)
        {
            // With || this condition is always true, so a null or empty name still gets the
            // extension appended.
            if (shortFileName != null || string.Empty != shortFileName)
            {
                shortFileName += resourceExtension;
                for (int index = 0; index < names.Length; index++)
                {
                    if (names[index].ToLower(XmlDataSupplier.InvariantCultureInfo).Equals(shortFileName.ToLower(XmlDataSupplier.InvariantCultureInfo)))
                        return names[index].Replace(resourceExtension, "");

                    if (names[index].ToLower(XmlDataSupplier.InvariantCultureInfo).EndsWith("." + shortFileName.ToLower(XmlDataSupplier.InvariantCultureInfo)))
                        return names[index].Replace(resourceExtension, "");
                }
            }
            return string.Empty;
        }
    }
    #endregion
}
