/*
 * Reads product version information from an assembly. The changeset number is parsed out of the
 * assembly description attribute, and the product version is rebuilt from the assembly version
 * with the changeset as its last part. ProductVersionInfoDlc builds one instance for the executing
 * assembly when it is constructed and forwards its IProductVersionInfo members to that instance.
 * Its factory method builds a new instance for any given assembly. Both paths go through
 * ProductVersionInfoImpl.CreateInstance.
 */
using Siemens.Welrator.PlcLanguages.Fingerprints.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.ProductVersionInfo
{
    /// <summary>
    /// Data Linkage for <see cref="IProductVersionInfo"/>
    /// </summary>
    internal sealed class ProductVersionInfoDlc : DlcBase, IProductVersionInfoFactory, IProductVersionInfo
    {
        /// <summary>
        /// Built once per Dlc instance during field initialization, so the executing assembly is
        /// read before any interface member is used.
        /// </summary>
        private readonly IProductVersionInfo m_ProductVersionInfoImpl = CreateProductVersionInfoFromExecutingAssembly();

        // IProductVersionInfo

        ulong IProductVersionInfo.ChangesetNo => m_ProductVersionInfoImpl.ChangesetNo;

        Version IProductVersionInfo.ProductVersion => m_ProductVersionInfoImpl.ProductVersion;

        // IProductVersionInfoFactory

        IProductVersionInfo IProductVersionInfoFactory.CreateInstance(Assembly fromAssembly) => ProductVersionInfoImpl.CreateInstance(fromAssembly);

        private static IProductVersionInfo CreateProductVersionInfoFromExecutingAssembly()
        {
            var fromAssembly = Assembly.GetExecutingAssembly();
            return ProductVersionInfoImpl.CreateInstance(fromAssembly);
        }
    }

    /// <summary>
    /// Implimentation of <see cref="IProductVersionInfo"/>
    /// </summary>
    internal class ProductVersionInfoImpl : IProductVersionInfo
    {
        private readonly ulong m_ChangesetNo;
        private readonly Version m_Version;

        public static IProductVersionInfo CreateInstance(Assembly assembly)
        {
            // Stays 0 when the assembly has no description attribute, so the fourth version part
            // is then 0 as well.
            ulong changesetNo = 0;

            if (Attribute.IsDefined(assembly, typeof(AssemblyDescriptionAttribute)))
            {
                var info = (AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyDescriptionAttribute));

                changesetNo = GetChangesetNumberOrMaxValue(info);

                // ulong.MaxValue is the no-match result of GetChangesetNumberOrMaxValue; it is
                // mapped to 0 so neither the stored changeset nor the version carries it.
                changesetNo = changesetNo == ulong.MaxValue ? 0 : changesetNo;
            }
            var version = BuildVersionFromAssemblyVersion(assembly.GetName(), changesetNo);

            return new ProductVersionInfoImpl(version, changesetNo);

        }

        private ProductVersionInfoImpl(Version version, ulong changesetNo)
        {
            m_Version = version;
            m_ChangesetNo = changesetNo;
        }

        ulong IProductVersionInfo.ChangesetNo => m_ChangesetNo;

        Version IProductVersionInfo.ProductVersion => m_Version;

        private static Version BuildVersionFromAssemblyVersion(AssemblyName assemblyName, ulong changesetNo)
        {
            // The assembly major number is split into two product parts and the assembly's build
            // and revision are dropped; e.g. Major 1705 and Minor 2 give a version starting
            // 17.5.2, followed by the folded changeset.
            var version = assemblyName.Version;

            // Folds the 64-bit changeset into the non-negative int range a Version part accepts;
            // e.g. 3000000000 becomes 3000000000 - 2147483647 = 852516353, while values below
            // int.MaxValue pass unchanged.
            int changesetNumberAsInt = (int)(changesetNo % int.MaxValue);

            // The .NET version object produces overflow when assembling version number if any number is greater than int max value.
            var adjustedVersion = new Version(version.Major / 100, version.Major % 100, version.Minor, changesetNumberAsInt);

            return adjustedVersion;

        }

        private static ulong GetChangesetNumberOrMaxValue(AssemblyDescriptionAttribute dataAttribute)
        {
            string changesetMetaData = dataAttribute.Description;

            var regex = new ChangeSet();

            var match = regex.Match(changesetMetaData);

            // The number comes from the regex's named group csnumber; a failed match returns
            // ulong.MaxValue so the caller can tell it apart.
            var changesetNumber = match.Success ? ulong.Parse(match.Groups[@"csnumber"].Value) : ulong.MaxValue;

            return changesetNumber;
        }
    }
}
