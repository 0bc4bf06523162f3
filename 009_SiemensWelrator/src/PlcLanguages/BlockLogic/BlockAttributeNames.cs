namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Names of the block's own attributes, as an attribute change names them (the names the block's export and the
    /// notification converter use).
    /// </summary>
    internal static class CoreAttributeNames
    {
        public const string Protection = "Protection";
        public const string WriteProtection = "WriteProtection";
        public const string WriteProtectionPassword = "WriteProtectionPassword";
    }

    /// <summary>Names of the attributes of the block's source content.</summary>
    internal static class SourceContent
    {
        public const string CodeModified = "CodeModified";
        public const string CompilerSettings = "CompilerSettings";
    }

    /// <summary>Names of the block's expando attributes (the set of <c>IExpandoInformationData</c>).</summary>
    internal static class IecplExpandoAttributes
    {
        public const string OriginalFamilyProtection = "OriginalFamilyProtection";
    }

    /// <summary>Names of the block's expando attributes that an attribute change reports.</summary>
    internal static class IecplExpandoPrefixed
    {
        public const string BlockKnowHowProtection = "BlockKnowHowProtection";
    }
}
