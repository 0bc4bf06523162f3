/*
 * Byte values matching the Win32 GDI LOGFONT font quality constants, which choose how text glyphs
 * are rasterized.
 */
namespace Siemens.Welrator.Hmi.Utah.GraphX.Render
{
    internal enum GdiTextRenderingQuality : byte
    {
        DEFAULT_QUALITY = 0,
        DRAFT_QUALITY = 1,
        PROOF_QUALITY = 2,
        NONANTIALIASED_QUALITY = 3,
        ANTIALIASED_QUALITY = 4,
        CLEARTYPE_QUALITY = 5,
        CLEARTYPE_NATURAL_QUALITY = 6,
    }
}
