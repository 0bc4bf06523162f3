using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;


namespace Siemens.Welrator.Lang.ProDiagSv.UI.Notification
{
    /// <summary>
    /// Handles identmanager eventing calls for the supervision editor.
    /// </summary>
    public sealed class ProDiagIdentManagerEventing
    {
        private readonly IIECPLObject m_Block;

        private readonly ISupervisionEditorIdentManagerEventingService m_SupervisionEditorIdentManagerEventingService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProDiagIdentManagerEventing"/> class.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <param name="block">The block.</param>
        /// <exception cref="ArgumentNullException">
        /// Throws if <paramref name="block" /> is <c>null</c>.Throws if <paramref name="workingContext" /> is
        /// <c>null</c>.
        /// </exception>
        public ProDiagIdentManagerEventing(IWorkingContext workingContext, IIECPLObject block)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            // Block is checked after workingContext, so when both are null the workingContext
            // exception is thrown.
            this.m_Block = block ?? throw new ArgumentNullException(nameof(block));

            // ReSharper disable InvertIf
            if (block.Blocktype == BlockClass.FunctionBlock || block.Blocktype == BlockClass.DataType)
            {
                // Check if ProDiag is available on the target
                // to avoid additional latency. Hint: This is the only location where this needs to be checked.
                if (Siemens.Welrator.Lang.ProDiagSv.DOLInternal.ProDiagFeatureSetProvider.IsProDiagAvailableOnTarget(block.PLC))
                {
                    // A failed load leaves the service null, and the calls below become no-ops.
                    this.m_SupervisionEditorIdentManagerEventingService =
                        workingContext.DlcManager.Load("Siemens.Simatic.Lang.ProDiagSv.UI.Notification.SupervisionEditorIdentManagerEventingService", false) as ISupervisionEditorIdentManagerEventingService;
                }
            }

            // ReSharper restore InvertIf
        }

        /// <summary>
        /// Eventing of the IdentManager to update the identifiers.
        /// </summary>
        public void ActivateIdentManagerEventing()
        {
            // When no service was loaded, activating does nothing.
            this.m_SupervisionEditorIdentManagerEventingService?.ActivateIdentManagerEventing(this.m_Block.CoreObject);
        }

        /// <summary>
        /// Deactivates the eventing of the IdentManager to update the identifiers.
        /// </summary>
        public void DeactivateIdentManagerEventing()
        {
            // This is a no-op without a loaded service, so it is safe to call even if activation
            // never happened.
            this.m_SupervisionEditorIdentManagerEventingService?.DeactivateIdentManagerEventing();
        }
    }
}
