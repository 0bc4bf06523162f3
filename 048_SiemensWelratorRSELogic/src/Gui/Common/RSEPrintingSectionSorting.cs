namespace Siemens.Welrator.RSE.Gui.Common
{
    /// <summary>The order of the RSE settings' sections in the printout; the hidden section holds what is printed without a heading.</summary>
    public enum RSEPrintingSectionSorting
    {
        RseSystemDiagnostics = 1,
        RseHiddenSection
    }
}
