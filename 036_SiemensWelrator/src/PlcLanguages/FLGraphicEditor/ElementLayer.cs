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
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Background = 129,
        // The default layer, which the net element layer tests bit by bit (IsLayerDefault): Code | Drawing, as
        // Layer.Default (020) starts.
        Default = Code | Drawing,
        Diagnostic = 131,
        Draw = 132,
        Erroneous = 133,
        Existence = 134,
        Fp = 135,
        IDB = 136,
        IN_PROCESS = 137,
        Layer0 = 138,
        Link = 139,
        Logic = 140,
        Main = 141,
        NEUTRAL = 142,
        Normal = 143,
        Powerline = 144,
        Standard = 145,
        Temporary = 146,
        Underground = 147,
        Unprotected = 148,
        e_RepairLayer = 149,
    }
}
