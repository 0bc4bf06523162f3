/*
 * Tracks the editor's current primary selection through a weak reference and raises
 * SelectionChanged whenever it is set. BuildSelectionInfo turns the live selection into a
 * SelectionInfo, using the ident and cross-reference location services the selection provides.
 * Language service lookups are forwarded to a settable provider. CreateNavigationAction returns
 * actions that scroll the editor through the settable EditorSupport. Either provider may be null,
 * and then the corresponding lookup or action creation returns null.
 */
using System;
using Siemens.Automation.BlockFrames.Actions;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.MonitoringStructures;
using Siemens.Welrator.PlcLanguages.LanguageStructures;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl
{
    internal class MonitoringStructuresLogic : IMonitoringStructures, ISelectionInfoProvider, ILanguageServiceProvider, INavigationSupport, IEditorMonitoringStructuresSupportProvider
    {
        private ILanguageServiceProvider m_LanguageServiceProvider;
        private IEditorMonitoringStructuresSupport m_EditorSupport;
        /// <summary>
        /// Held weakly so the monitoring view does not keep a selected object alive; once it is
        /// collected, BuildSelectionInfo returns null.
        /// </summary>
        private readonly WeakReference m_PrimarySelection = new WeakReference(null);

        public event EventHandler SelectionChanged;

        private void OnSelectionChanged()
        {
            if (SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);
        }

        public ILanguageServiceProvider LanguageServiceProvider
        {
            get { return m_LanguageServiceProvider; }
            set { m_LanguageServiceProvider = value; }
        }

        public void SetSelection(object primarySelection)
        {
            // The event fires on every call, including for the same object or for null.
            m_PrimarySelection.Target = primarySelection;
            OnSelectionChanged();
        }            

        public SelectionInfo BuildSelectionInfo()
        {
            // The target is copied into a local before IsAlive is checked, so a live object stays
            // reachable for the rest of the method. A null selection makes IsAlive false and the
            // result null.
            object primarySelection = m_PrimarySelection.Target;
            if (!m_PrimarySelection.IsAlive)
                return null;

            var serviceProvider = primarySelection as IServiceProvider;
            // Every missing piece returns null rather than throwing: a non-IServiceProvider
            // selection, no ident, or no location.
            if (serviceProvider == null)
                return null;

            var ident = serviceProvider.GetService<Lang.IdentManager.DOLExternal.Ident.IIdent>();
            if (ident == null)
                return null;

            // The location is a value type, so the nullable "as" yields null both when the service
            // is absent and when it is of another type.
            var location = serviceProvider.GetService(typeof(Lang.CrossReference.DOLExternal.CrossRefLocation)) as Lang.CrossReference.DOLExternal.CrossRefLocation?;
            if (location == null)
                return null;

            return SelectionInfo.Build(ident, location.Value);
        }

        /// <summary>
        /// The support that implements the functionality for this side
        /// </summary>
        public Services.MonitoringStructures.IEditorMonitoringStructuresSupport EditorSupport
        {
            get { return m_EditorSupport; }
            set { m_EditorSupport = value; }
        }

        object ILanguageServiceProvider.GetLanguageService(Type serviceType)
        {
            if (m_LanguageServiceProvider == null)
                return null;
            return m_LanguageServiceProvider.GetLanguageService(serviceType);
        }

        /// <summary>
        /// Get a navigation action for the specified position.
        /// </summary>
        /// <returns>INavigationAction, or null if the navigation is not possible.</returns>
        public INavigationAction CreateNavigationAction(int netId, int uId)
        {
            // Without editor support there is nothing to scroll, so null is returned instead of
            // letting the NavigationAction constructor throw.
            if (m_EditorSupport == null)
                return null;
            // The action captures the support in effect now; replacing EditorSupport later does
            // not change actions already created.
            return new NavigationAction(support: m_EditorSupport, netId: netId, uId: uId);
        }

        object ILanguageServiceProvider.GetLanguageService(string serviceName)
        {
            if (m_LanguageServiceProvider == null)
                return null;
            return m_LanguageServiceProvider.GetLanguageService(serviceName);
        }

        /// <summary>
        /// Stores a network id and a UId and scrolls the editor to that position each time Navigate
        /// is called.
        /// </summary>
        private class NavigationAction : INavigationAction
        {
            private readonly int m_NetId;
            private readonly int m_UId;
            private readonly IEditorMonitoringStructuresSupport m_Support;

            public NavigationAction(IEditorMonitoringStructuresSupport support, int netId, int uId)
            {
                if (support == null)
                    throw new ArgumentNullException("support");

                m_Support = support;
                m_NetId = netId;
                m_UId = uId;
            }

            public void Navigate()
            {
                m_Support.ScrollTo(m_NetId, m_UId);
            }
        }
    }
}
