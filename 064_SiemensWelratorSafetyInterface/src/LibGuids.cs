using System;
using System.Linq;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// LibGuids Used for Classification at:
    /// Siemens.Welrator.Safety.Core.BlockDependencyInfo Constructor setSafetyLibDependency()
    /// and SafetyBlock CalculateLibraryGuid() that returns: "Library" -> LibIdentifierSafetyFunctions RightOrNull Else "SafetyFunction" "-" "30212175-2824-403F-9C29-9D37673F4A58"); //Library-GUID-SafetyFunctions=F0F7EBA3-FD5D-4977-9488-24C8A3A3ADF5
    /// SafetyBlockDeserializer.CalculateLibraryGuid returns always null for Siemens-FLib.
    /// All belonging blocks to LibrariesNew into MapClassification and Check Content Id like SILLibrary/OrderGuid or similar from AdaptionBlock
    /// </summary>
    static class LibGuids
    {
        /// <summary>
        /// These are fields with no access modifier on an internal class, so they are visible only
        /// inside this assembly. The values must match, character for character, the identifiers
        /// stored with the standard safety block libraries.
        /// </summary>
        public static Guid SafetyFunctions = new Guid("F0F7EBA3-FD5D-4977-9488-24C8A3A3ADF5");
        public static Guid SafetyTimer = new Guid("F057C4AC-7BD7-4626-B7B8-08D98EB56EDB");
        public static Guid SafetyCounter = new Guid("F0ADF28A-980C-4726-BB48-1D8388265E83");
        public static Guid SafetyConversion = new Guid("F0FA63B4-127A-447A-87E9-4C3CCB2AFCDC");
        public static Guid SafetyOperate = new Guid("F0C2C28B-2309-4E5F-BEE0-9C2DD5FF68E2");
        public static Guid SafetyShiftAndRotate = new Guid("F02DF45D-7389-4D1A-AE30-9F090555DFC0");
        public static Guid ProfibusProfinet = new Guid("F09B7407-C291-414A-895A-BE16E56C7D34");
        public static Guid S7Communication = new Guid("F0192B89-4277-42BC-A584-554005A77B31");
        public static Guid Move = new Guid("F08D8350-8740-4C21-8CBC-897A59F1000C");
        /// <summary>
        /// This identifier must match the one stored for its library, the same as the other
        /// entries.
        /// </summary>
        public static Guid Mobile = new Guid("109A83A1-326B-4042-8A11-5434B9C70C5E");
    }
}
