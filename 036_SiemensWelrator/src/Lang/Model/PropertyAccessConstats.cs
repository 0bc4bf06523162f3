namespace Siemens.Welrator.Lang.Model
{
    /// <summary>
    /// Names under which the property containers of blocks and PLC data types offer some of their properties; the
    /// same names stand as plain text in the adapters that read them.
    /// </summary>
    public static class PropertyAccessConstats
    {
        /// <summary>Whether the object is visible in the PNV (see PropertyAdapterPLCDatatype).</summary>
        public const string SUPPLEMENTED_P_PVC_PNV_VISIBLE = "PnvVisible";

        /// <summary>The PVC content descriptions of the object.</summary>
        public const string SUPPLEMENTED_P_PVC_CONTENT_DESCRIPTIONS = "PvcContentDescriptions";

        /// <summary>The cultures assigned to the object (a block's dictionary offers them under the same name).</summary>
        public const string USED_CULTURES = "AssignedCultures";

        /// <summary>The cultures the object uses (a block's dictionary offers them under the same name).</summary>
        public const string USED_CULTURES_INFO = "UsedCultures";
    }
}
