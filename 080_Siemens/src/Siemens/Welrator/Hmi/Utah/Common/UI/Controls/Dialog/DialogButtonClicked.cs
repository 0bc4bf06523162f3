namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog
{
    /// <summary>
    /// Definition of delegate for a clicked dialog button
    /// </summary>
    /// <param name="btnClicked">the button that was clicked</param>
    internal delegate void DialogButtonClicked(DialogButtons btnClicked);
}
