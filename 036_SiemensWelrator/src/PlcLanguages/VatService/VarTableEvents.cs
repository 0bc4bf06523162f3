using System;
namespace Siemens.Welrator.PlcLanguages.VatService
{
    /// <summary>
    /// Represents the method that will handle events of VarTable.
    /// </summary>
    public delegate void VarTableEventHandler(object sender, VarTableEventArgs e);

    /// <summary>
    /// Represents the method that will handle VarTable.ReadOnlyChangedEvent
    /// </summary>
    /// <param name="sender"></param>
    public delegate void VarTableReadOnlyChangedEventHandler(Object sender);
}
