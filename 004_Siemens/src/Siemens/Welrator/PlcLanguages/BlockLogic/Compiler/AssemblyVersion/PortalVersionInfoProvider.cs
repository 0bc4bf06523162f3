/*
 * Builds a twelve-byte version stamp from this assembly's version and its description attribute,
 * computed once and then cached. PortalVersionInfoProvider takes two pattern matches from the
 * description and packs them with major and minor into the bytes. GetVersionInfo returns that
 * stamp, or on request an all-255 default when it is missing, and PortalVersionInfoProviderDlc
 * forwards calls to the shared Instance.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Reflection;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.AssemblyVersion
{
    internal class PortalVersionInfoProviderDlc : Siemens.Welrator.PlcLanguages.Utilities.Toolbox.ProxyDlcBase<IPortalVersionInfoProvider>, IPortalVersionInfoProvider
    {
        protected override IPortalVersionInfoProvider CreateImplementation()
        {
            // Returns the static singleton, so every proxy shares one cached result.
            return PortalVersionInfoProvider.Instance;
        }

        public byte[] GetVersionInfo(bool returnDefaultIfMissing = true)
        {
            return Implementation.GetVersionInfo(returnDefaultIfMissing);
        }
    }

    internal class PortalVersionInfoProvider : IPortalVersionInfoProvider
    {
        /// <summary>
        /// Lazy runs DetermineVersionInfo once, on the first Value read, and by default lets only
        /// one thread run it; a null result or a thrown exception is cached and returned or
        /// rethrown on every later read.
        /// </summary>
        static readonly Lazy<byte[]> s_VersionInfo = new Lazy<byte[]>(DetermineVersionInfo);

        // Default version, to indicate that we can not be sure about the source of the micro code.
        // The CRC will not match the CRC for 'live' generated code in the engine.
        static readonly byte[] s_Default = new byte[] { 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255 };

        public static IPortalVersionInfoProvider Instance { get; } = new PortalVersionInfoProvider();

        public byte[] GetVersionInfo(bool returnDefaultIfMissing = true)
        {
            // With the flag set, a missing stamp becomes s_Default; otherwise callers must handle
            // null.
            if (returnDefaultIfMissing) return s_VersionInfo.Value ?? s_Default;
            else return s_VersionInfo.Value;
        }

        private static byte[] DetermineVersionInfo()
        {
            var ass = Assembly.GetExecutingAssembly();
            if (!Attribute.IsDefined(ass, typeof(AssemblyDescriptionAttribute)))
                return null; // Assembly description is mandatory

            var attr = (AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(ass, typeof(AssemblyDescriptionAttribute));
            var version = ass.GetName().Version;

            var assDescr = attr.Description;
            var versionInfo = TryGetVersionInfoFromAssemblyDescription(version, assDescr);
            if (versionInfo == null)
                return null;

            return versionInfo;
        }

        /// <summary>
        /// Tries to retrieve the versioninfo (changeset (csnumber), builddefinition (def)
        /// and version number (version)) from the specified assemblydescription.
        /// </summary>
        static internal byte[] TryGetVersionInfoFromAssemblyDescription(Version version, string assemblyDescr)
        {
            if (assemblyDescr == null || version == null)
            {
                return null;
            }

            // The csnumber group comes from the first match and the def group from the second, and
            // both must succeed.
            var matchCs = new ChangeSet().Match(assemblyDescr);
            var matchVer = new VersionAssDescr().Match(assemblyDescr);

            if (!(matchCs.Success && matchVer.Success))
            {
                return null; // Not all are valid
            }

            var verMajor = version.Major;
            var verMinor = version.Minor;

            // Parse throws on group text that is not a number or does not fit, and the Lazy then
            // caches that exception.
            var csNumber = ulong.Parse(matchCs.Groups["csnumber"].Value);
            var defNumber = uint.Parse(matchVer.Groups["def"].Value);

            var result = new byte[12];
            // Major and minor are each split into a hundreds byte and a remainder byte, so Major
            // 12 and Minor 345 give 0, 12, 3, 45.
            result[0] = (byte)((verMajor / 100) & 0xFF);
            result[1] = (byte)((verMajor - (result[0] * 100)) & 0xFF);
            result[2] = (byte)((verMinor / 100) & 0xFF);
            result[3] = (byte)((verMinor - (result[2] * 100)) & 0xFF);

            // Def must fit in 16 bits and is stored high byte first, so 513 gives bytes 2 and 1.
            if (defNumber > UInt16.MaxValue) throw new NumberOutOfRangeException("Builddefinition number too big for UInt16.");

            unchecked
            {
                result[4] = (byte)((defNumber >> 8) & 0xFF);
                result[5] = (byte)(defNumber & 0xFF);
            }

            // The changeset must fit in 48 bits and fills bytes 6 to 11 high byte first, so 300
            // gives four zeros, then 1 and 44.
            if (csNumber > (UInt64)0xFFFF_FFFF_FFFF) throw new NumberOutOfRangeException("Changeset number too big for 48-bit.");
            unchecked
            {
                result[6] = (byte)((csNumber >> 40) & 0xFF);
                result[7] = (byte)((csNumber >> 32) & 0xFF);
                result[8] = (byte)((csNumber >> 24) & 0xFF);
                result[9] = (byte)((csNumber >> 16) & 0xFF);
                result[10] = (byte)((csNumber >> 8) & 0xFF);
                result[11] = (byte)(csNumber & 0xFF);
            }

            return result;
        }
    }
}
