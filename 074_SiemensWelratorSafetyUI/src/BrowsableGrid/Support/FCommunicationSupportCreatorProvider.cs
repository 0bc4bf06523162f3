/*
 * Creates the grid support objects for the FCommunication view and owns the one browsing support
 * they share. The constructor builds a single DefaultFCommunicationSorter from the view's FCpu and
 * passes it to the browsing support and to each column support, so both use the same default
 * sorter. The browsing support is created once and returned by both BrowsingSupport and
 * OnCreateBrowsingSupport. The other On-methods return a new object on each call. Dispose releases
 * the shared browsing support.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Telemetry;
using Siemens.Welrator.Safety.UI.BrowsableGrid.Sorter;

namespace Siemens.Welrator.Safety.UI.BrowsableGrid.Support
{
    /// <summary>
    /// Implements AbstractSupportCreatorProvider to provide the support implementations for the FCommunications.
    /// </summary>
    /// <seealso cref="Siemens.Automation.FrameApplication.BrowsableGridSupport.AbstractSupportCreatorProvider"/>
    internal class FCommunicationSupportCreatorProvider : AbstractSupportCreatorProvider, IDisposable
    {
        #region Members - Members

        private readonly ISafetyView m_SafetyView;
        private readonly IFCommunicationSelectionProvider m_FCommunicationSelectionProvider;
        private readonly FCommunicationBrowsingSupport m_BrowsingSupport;
        private readonly DefaultFCommunicationSorter m_DefaultFCommunicationSorter;
        #endregion

        #region Members - Interface Implementations
        /// <summary>
        /// Initializes a new instance of the <see cref="FCommunicationSupportCreatorProvider"/> class.
        /// </summary>
        /// <param name="safetyView">The safety view.</param>
        /// <param name="fCommunicationSelectionProvider">The f communication selection provider.</param>
        /// <exception cref="System.ArgumentNullException">
        /// safetyView
        /// or
        /// fCommunicationSelectionProvider
        /// </exception>
        public FCommunicationSupportCreatorProvider(ISafetyView safetyView, IFCommunicationSelectionProvider fCommunicationSelectionProvider)
        {
            // Both arguments are checked first, so a null argument throws ArgumentNullException
            // before the FCpu or the working context is touched.
            m_SafetyView = safetyView ?? throw new ArgumentNullException(nameof(safetyView));
            m_FCommunicationSelectionProvider = fCommunicationSelectionProvider ?? throw new ArgumentNullException(nameof(fCommunicationSelectionProvider));
            // ValueOrThrow is called on FCpu here, so the view needs its FCpu value at the time
            // this provider is constructed.
            m_DefaultFCommunicationSorter = new DefaultFCommunicationSorter(m_SafetyView.FCpu.ValueOrThrow());
            // The telemetry service is resolved here, at construction, through the working
            // context's DlcResolver and passed to the browsing support.
            m_BrowsingSupport = new FCommunicationBrowsingSupport(m_SafetyView,
                m_DefaultFCommunicationSorter,
                m_FCommunicationSelectionProvider,
                safetyView.WorkingContext.DlcResolver.Get<IAccessControlTelemetry>());
        }

        public IBrowsingSupport BrowsingSupport => m_BrowsingSupport;

        #endregion

        #region Protected Members
        /// <see cref="AbstractSupportCreatorProvider.OnCreateColumnSupport"/>.
        protected override IColumnSupport OnCreateColumnSupport()
        {
            // Each call gets a new column support, but every one of them shares
            // m_DefaultFCommunicationSorter.
            return new FCommunicationColumnSupport(m_DefaultFCommunicationSorter);
        }

        /// <see cref="AbstractSupportCreatorProvider.OnCreateBrowsingSupport"/>.
        protected override IBrowsingSupport OnCreateBrowsingSupport()
        {
            return m_BrowsingSupport;
        }

        /// <see cref="AbstractSupportCreatorProvider.OnCreateToolTipSupport"/>.
        protected override IToolTipSupport OnCreateToolTipSupport()
        {
            return new FCommunicationToolTipSupport();
        }

        /// <see cref="AbstractSupportCreatorProvider.OnCreateContextMenuSupport"/>.
        protected override IContextMenuSupport OnCreateContextMenuSupport()
        {
            // The context menu gets the local selection provider taken from the FCommunication
            // selection provider, not the selection provider itself.
            return new FCommunicationsContextMenuSupport(m_SafetyView, m_FCommunicationSelectionProvider.LocalSelectionProvider);
        }

        /// <see cref="AbstractSupportCreatorProvider.OnCreateCustomViewDataSupport"/>
        protected override ICustomViewDataSupport OnCreateCustomViewDataSupport()
        {
            return new FCommunicationCustomViewDataSupport();
        }

        /// <see cref="AbstractSupportCreatorProvider.OnCreateSortingSupport"/>.
        protected override ISortingSupport OnCreateSortingSupport()
        {
            return new FCommunicationSortingSupport();

        }

        /// <summary>
        /// Disposes the browsing support that OnCreateBrowsingSupport and BrowsingSupport handed
        /// out, so callers still holding that instance are left with a disposed object.
        /// </summary>
        public void Dispose()
        {
            m_BrowsingSupport.Dispose();
        }
        #endregion
    }
}
