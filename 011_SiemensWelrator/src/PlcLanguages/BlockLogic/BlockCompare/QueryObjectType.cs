namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare
{
    /// <summary>
    /// Kinds of objects that block compare can query; Undef is the last value.
    /// </summary>
    internal enum QueryObjectType
    {
        OB,
        FB,
        FC,
        DB,
        UDT,
        Tag,
        TagTable,
        Unit,
        CB,
        MTH,
        Document,
        Undef,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        All = 12,
    }
}
