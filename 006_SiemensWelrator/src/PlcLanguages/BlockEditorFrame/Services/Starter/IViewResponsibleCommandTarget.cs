using Siemens.Automation.CommonServices;

// ReSharper disable CheckNamespace
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
// ReSharper restore CheckNamespace
{
    internal interface IViewResponsibleCommandTarget : ICommandTarget
    {
        /// <summary>
        /// Lets the command target claim only the views whose id it owns.
        /// </summary>
        bool IsResponsibleForView(string viewId);
    }
}
