using System;

namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
    /// <summary>
    /// Flags enum; an element can sit in several layers at once, for example Code | Invisible =
    /// 0x09.
    /// </summary>
    [Flags]
    public enum ElementLayer
    {
        None = 0x00,
        Code = 0x01,
        Drawing = 0x02,
        Parking = 0x04,
        Invisible = 0x08,
        Reference = 0x10,
        Wire = 0x20,
        e_InstructionsAndReferences = 0x40,
        Connection = 0x80,
    }
}
