namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>The display format a signal starts with, chosen from its data type.</summary>
    public enum TraceDisplayFormatPreset
    {
        Default,
        Unsigned,
        Dec_SignedInt32,
        Dec_Float32,
        Hex_4Chars,
        Bin_16BitsWithBlanks
    }
}
