using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// The method that will handle the ConfirmIntellisense event
    /// </summary>
    /// <param name="sender">The object where the event handler is attached.</param>
    /// <param name="e">The event data.</param>
    [PublicUse]
    [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", MessageId = "System.EventArgs&",  Justification="Must be a reference otherwise requires wrapping property to create setter.")]
    public delegate void ConfirmIntellisenseEventHandler(object sender, ref ConfirmIntellisenseEventArgs e);
}
