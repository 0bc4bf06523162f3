namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Overlay
{
    /// <summary>
    /// The icons an info overlay draws in a line (InfoOverlayBase.OverlayIcon): the expand arrows and the force marks;
    /// IconNone draws none.
    /// </summary>
    internal enum OverlayIcons
    {
        IconNone,
        IconRight,
        IconDown,
        IconForceFully,
        IconForcePartly,
        IconForceSelf,
        IconForceFailed,
        // The force icons under the names of the force marks they show (ForceIconTypeEvaluator).
        None = IconNone,
        Forced = IconForceFully,
        P1Forced = IconForcePartly,
        P0Forced = IconForceSelf,
        Error = IconForceFailed,
        NONE = IconNone
    }
}
