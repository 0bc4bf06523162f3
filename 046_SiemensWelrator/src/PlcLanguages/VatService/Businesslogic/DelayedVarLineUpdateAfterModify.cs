namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// The update of one var line after its operands may have changed meanwhile (after a modify or
    /// force job, or a cancelled properties dialog): its monitor, modify and force values are
    /// brought in line with its address again. Deleted lines are left alone.
    /// </summary>
    internal sealed class DelayedVarLineUpdateAfterModify
    {
        public void Update(IVarLineInternal line)
        {
            if (line == null || line.IsDeletedOrDisposed)
            {
                return;
            }

            if (line is VarLine varLine)
            {
                varLine.UpdateVarValuesOnAddressChange();
            }
        }
    }
}
