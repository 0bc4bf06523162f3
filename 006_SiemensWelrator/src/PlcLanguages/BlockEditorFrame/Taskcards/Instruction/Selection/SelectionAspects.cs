/*
 * Answers selection-aspect queries for a block editor by handing out a cross-reference selection
 * provider under the id SelectionAspect.XRef. The constructor validates its arguments. Unless the
 * controller target runs in the compile environment, it prepares the provider lazily from the
 * target, the original selection provider and two services loaded from the DLC manager. Dispose
 * releases the provider only if it was ever created.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Selection
{
    /// <summary>
    /// Implements the ISelectionAspects interface.
    /// </summary>
    internal class SelectionAspects : ISelectionAspects, IDisposable
    {
        /// <summary>
        /// Stays null in the compile environment; Enquire then returns null and a refresh does
        /// nothing.
        /// </summary>
        private Lazy<XRefSelectionProvider> m_XRefSelectionProvider;

        public SelectionAspects(VELVOTROInfo plcInfo, ILocalSelectionProvider originalSelectionProvider, IDlcManager dlcManager)
        {
            if (plcInfo == null)
                throw new ArgumentNullException("plcInfo");

            if (plcInfo.ControllerTarget == null)
                throw new ArgumentException("PlcInfo has no target CoreObject.", "plcInfo");

            if (originalSelectionProvider == null)
                throw new ArgumentNullException("originalSelectionProvider");

            if (dlcManager == null)
                throw new ArgumentNullException("dlcManager");

            if (plcInfo.ControllerTarget != null && plcInfo.ControllerTarget.Context.EnvironmentType != EnvironmentType.Compile)
            {
                m_XRefSelectionProvider = new Lazy<XRefSelectionProvider>(() => new XRefSelectionProvider(
                    plcInfo.ControllerTarget,
                    originalSelectionProvider,
                    dlcManager.LoadByDlcId<IXRefBrowsableProvider>(DlcIds.Iecpl.CrossRef.XRefBrowsableProvider),
                    dlcManager.LoadByDlcId<ISynchronizeInvoke>(DlcIds.Platform.Basics.SynchronizerService)));
            }
        }
        
        public void Dispose()
        {
            var provider = m_XRefSelectionProvider;
            // Clearing the field first makes later Enquire calls return null and later refresh
            // calls do nothing, and it makes a second Dispose harmless.
            m_XRefSelectionProvider = null;
            if (provider != null && provider.IsValueCreated)
                provider.Value.Dispose();
        }

        public ILocalSelectionProvider Enquire(string id)
        {
            if (id == "SelectionAspect.XRef")
                return m_XRefSelectionProvider?.Value;

            return null;
        }

        public void RefreshSelectionProviders()
        {
            // Reading Value creates the provider if no Enquire has done so yet, so a refresh can
            // itself trigger the DLC service loading.
            m_XRefSelectionProvider?.Value.Refresh();
        }
    }
}
