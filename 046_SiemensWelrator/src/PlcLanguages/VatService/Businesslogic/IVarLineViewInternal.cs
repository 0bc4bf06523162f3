namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// The var line view internal of the PLC languages (named by IVarLineInternal, VarLine, VarLineView).
    /// </summary>
    public interface IVarLineViewInternal
    {
        /// <summary>Raises the view's changed event, so the editor repaints the whole row.</summary>
        void TriggerChangedEvent();
    }
}
