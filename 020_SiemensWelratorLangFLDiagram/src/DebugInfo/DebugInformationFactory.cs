using System;
using System.Globalization;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Frame;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.Factory;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    internal static class DebugInformationFactory
    {
        /// <summary>
        /// Null or empty version and one exact version select the classic factory; any other
        /// version throws instead of returning null.
        /// </summary>
        public static IDebugInformationFactory GetDebugInformationFactoryFromCompileUnitVersionString(VELVOTROInfo plc, string versionString)
        {
            if (plc == null)
            {
                throw new ArgumentNullException("plc");
            }
            if (string.IsNullOrEmpty(versionString) || MatchesVersion(versionString, "13.0.1.0"))
            {
                return new DebugInformationFactoryClassicV12_0();
            }
            // block versions cannot change anymore from V12 -> V8 or to V5.5, so a code block with DB V8.x is incompatible
            // and cannot show a DI in the editors
            throw new ArgumentException(string.Format("Not possible any more, there is no {0} compatibility mode.", versionString),"versionString");
        }
        /// <summary>
        /// Returns a <see cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.IDebugBlockIdentCache" /> instance given a version string.
        /// </summary>
        /// <param name="versionString">The version string.</param>
        /// <param name="codeBlock">The parent block.</param>
        /// <returns>An instance of <see cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.IDebugBlockIdentCache" />.</returns>
        public static IDebugBlockIdentCache GetDebugBlockIdentCacheFromVersionString(string versionString, ICodeBlock codeBlock)
        {
            // Returns null for any version other than the one checked, so callers must handle a
            // missing cache.
            if (MatchesVersion(versionString, "13.0.0.3"))
            {
                return new DebugBlockIdentCacheV13_0(codeBlock, new IdentHelperFactory());
            }
            return null;
        }

        public static IDebugInformationFactory GetDebugInformationFactoryFromDebugBlockInformationVersionString(VELVOTROInfo plc, string versionString)
        {
            if (plc == null)
            {
                throw new ArgumentNullException("plc");
            }

            // Unlike the compile unit variant, an unknown or empty version returns null here
            // rather than throwing.
            if (!string.IsNullOrEmpty(versionString) && MatchesVersion(versionString, "13.0.0.1"))
            {
                return new DebugInformationFactoryClassicV12_0();
            }
            return null;
        }

        private static bool MatchesVersion(string versionStringToCheck, string referenceVersionString)
        {
            return string.Compare(versionStringToCheck, referenceVersionString, true, CultureInfo.InvariantCulture) == 0;
        }


    }
}
