using System;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Options for the calculation of an interface fingerprint.
    /// </summary>
    [Flags]
    public enum InterfaceFingerPrintOptions
    {
        /// <summary>
        /// Flags combine bitwise. Default (0) includes start values only if IncludeStartValues is
        /// also set.
        /// </summary>
        Default = 0,
        IncludeStartValues = 1,
        /// <summary>
        /// When this flag is set, reordering members does not change the fingerprint.
        /// </summary>
        OrderIrrelevant = 2,
        IncludeTypeNameForUdtAndMultiinstances = 4,
        IncludeSectionValue = 8,
        ExcludeInputSection = 16,
        ExcludeInOutSection = 32,
        ExcludeOutputSection = 64,
        ExcludeStaticSection = 128,
        ExcludeDynamicSection = 256,
        ExcludeConstSection = 512,
        ExcludeReturnSection = 1024,
        ExcludeUndefSection = 2048,
        ExcludeNoneSection = 4096,
        /// <summary>
        /// The combined value is 16 + 32 + 64 + 1024 = 1136.
        /// </summary>
        ExcludeCallSections = ExcludeInputSection | ExcludeInOutSection | ExcludeOutputSection | ExcludeReturnSection,
        /// <summary>
        /// The combined value is 16 + 32 + 64 + 128 = 240.
        /// </summary>
        ExcludeInstanceMemorySections = ExcludeInputSection | ExcludeInOutSection | ExcludeOutputSection | ExcludeStaticSection,
        /// <summary>
        /// The combined value is 256 + 512 + 1024 + 2048 + 4096 = 7936. ExcludeReturnSection
        /// appears in this set and also in ExcludeCallSections.
        /// </summary>
        ExcludeNonInstanceMemorySections = ExcludeDynamicSection | ExcludeConstSection | ExcludeReturnSection | ExcludeUndefSection | ExcludeNoneSection,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        ArrayBounds = 8192,
        CodeGeneration = 16384,
        ExcludeConstant = 32768,
        ExcludeDocumentation = 65536,
        ExcludeDynamic = 131072,
        ExcludeInOut = 262144,
        ExcludeInput = 524288,
        ExcludeNone = 1048576,
        ExcludeOutput = 2097152,
        ExcludeReturn = 4194304,
        ExcludeStatic = 8388608,
        ExcludeUndef = 16777216,
        ExplicitInit = 33554432,
        Normal = 67108864,
        OrderByName = 134217728,
        Section = 268435456,
    }
}
