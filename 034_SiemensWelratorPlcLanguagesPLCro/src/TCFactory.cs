using System;
using System.Diagnostics;
using Siemens.Automation;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLCrossRef.AssignmentView;
using SortOrder = Siemens.Automation.Basics.Browsing.SortOrder;


namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// provides the root item for the xref TC assignment view  
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay,nq}")]
    public class TCFactory : IDlc, IDomainGridObjectFactory
    {
        // Fields  --------------------------------

        private IWorkingContext m_WorkingContext;
        private string m_AddressPrefix;
        private TCCollection m_RootCollection;
        private WelratorAddressRange m_AddressRange;
        private FrameInformation m_FrameInfo;
        private ILocalSelectionProvider m_LocalSelectionProvider;

        /// <summary>
        /// Is called when domaingrid has SelectionChanged event
        /// </summary>
        /// <param name="selectedObject"> selected TCItem</param>
        public void SetCurrentCell(Object selectedObject)
        {
            SetSelection(selectedObject);
        }


        /// <summary>
        /// Is called when domaingrid has GotFocus event
        /// </summary>
        /// <param name="selectedObject"> sleected TCItem</param>
        public void SetGotFocus(Object selectedObject)
        {
            SetSelection(selectedObject);
        }

        /// <summary>
        /// Inherited from <see cref="IDlc"/>: keeps the working context it is attached to.
        /// </summary>
        bool IDlc.Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            return true;
        }

        /// <summary>
        /// Inherited from <see cref="IDlc"/>
        /// </summary>      
        void IDlc.PostAttach()
        {

        }


        /// <summary>
        /// Inherited from <see cref="IDlc"/>
        /// </summary>
        void IDlc.PreDetach()
        {

        }

        /// <summary>
        /// Inherited from <see cref="IDlc"/>
        /// </summary>
        void IDlc.Detach()
        {

        }

        /// <summary>
        /// Does not support its instance to be cloned
        /// </summary>
        IDlc IDlc.Clone(IWorkingContext workingContext)
        {            
            // Cloning always yields null, so a new working context never receives a copy of this
            // factory.
            return null;
        }

        #region Implementation of IDlc

        /// <summary>
        /// Inherited from <see cref="IDlc"/>
        /// </summary>
        PreDetachResults IDlc.CanUnload
        {
            get
            {
                return PreDetachResults.Success;
            }
        }

        /// <summary>
        /// Inherited from <see cref="IDlc"/>
        /// </summary>
        string IDlc.ClassName
        {
            get
            {
                return GetType().FullName;
            }
        }

        /// <summary>
        /// Inherited from <see cref="IDlc"/>
        /// </summary>
        IWorkingContext IDlc.WorkingContext
        {
            get
            {
                return m_WorkingContext;
            }
        }

        #endregion

        #region Implementation of IDomainGridObjectFactory

        /// <summary>
        /// Inherited from <see cref="IDomainGridObjectFactory"/>
        /// </summary>        
        void IDomainGridObjectFactory.Initialize(string policy)
        {
            // Initialize must run before GetRootItems, because the prefix and range it sets here
            // are passed into every collection built afterwards. Only "TimerService" and
            // "CounterService" are accepted; any other policy throws.
            switch (policy)
            {
                case "TimerService":
                    {
                        m_AddressRange = WelratorAddressRange.Timer;
                        m_AddressPrefix = new MultiLanguageString("TimerAddressPrefix", typeof(AssignmentGridResource)).ToString();
                    }
                    break;
                case "CounterService":
                    {
                        m_AddressRange = WelratorAddressRange.Counter;
                        m_AddressPrefix = new MultiLanguageString("CounterAddressPrefix", typeof(AssignmentGridResource)).ToString();
                    }
                    break;
                default:
                    throw new NotImplementedException( m_AddressRange.ToString() ) ;                               
            }
        }

        /// <summary>
        /// Inherited from <see cref="IDomainGridObjectFactory"/>
        /// </summary>
        IDomainGridObjectCollection IDomainGridObjectFactory.GetRootItems(Object context, string policy, IDomainGridObjectCollectionContext domainGridContext)
        {
            // The context must be a FrameInformation. Any other object, or null, ends in an
            // ArgumentException before anything else is built.
            m_FrameInfo = context as FrameInformation;

            if (m_FrameInfo == null)
            {
                throw new ArgumentException("FrameInformations");
            }

            // Any policy other than "NUNIT" fetches the view's selection provider, which
            // SetSelection writes to. "NUNIT" skips this, so the grid can be built without a view
            // control.
            if (!policy.Equals("NUNIT"))
            {
                this.GetLocalSelectionProvider(domainGridContext);
            }

            // Each call replaces the previous root collection with a new one built from the
            // current frame, prefix and range.
            m_RootCollection = new TCCollection(m_FrameInfo, m_AddressPrefix, m_AddressRange);      
            return m_RootCollection;            
        }

        private void GetLocalSelectionProvider(IDomainGridObjectCollectionContext domainGridContext)
        {
            // Without a control on the frame, the provider keeps whatever value it had before.
            if (m_FrameInfo.Control != null) 
            {
                XRefAssignmentControl control =  m_FrameInfo.Control as XRefAssignmentControl;
                m_LocalSelectionProvider = control.View.LocalSelectionProvider;
            }
        }

        /// <summary>
        /// Inherited from <see cref="IDomainGridObjectFactory"/>
        /// </summary>
        IDomainGridObject IDomainGridObjectFactory.Lookup(Object context, Object id)
        {
            return null;
        }

        /// <summary>
        /// Checks if the item is handled by our factory, return always <c>true</c>.
        /// </summary>        
        bool IDomainGridObjectFactory.IsResponsibleForItem(IDomainGridObject item)
        {
            // Every grid item is accepted, so this factory answers for all rows of the grid.
            return true;
        }

        /// <summary>
        /// Inherited from <see cref="IDomainGridObjectFactory"/>
        /// </summary>
        Object IDomainGridObjectFactory.CreateSortCondition(SortOrder[] sortOrders, Object context, string policy)
        {
            return null;
        }

        #endregion

        #region Inherited - Private methods set the selected tag in the XRef derived from ISelectionProvider

        /// <summary>
        /// SetCurrent selects the tag in the xref
        /// </summary>
        private void SetSelection(Object selectedObject)
        {
            // A null selection leaves the selection in the cross-reference view unchanged.
            if (selectedObject == null) 
            { 
                return; 
            }

            TCItem selectedItem;

            // Only TCItem rows are forwarded; any other selected object is ignored.
            if (TryGetTcItem(selectedObject, out selectedItem) && m_LocalSelectionProvider != null)
            {
                // The primary selection is set before the full selection. The full selection
                // passes the tag as both the first and the second argument, together with the
                // item's shared address list.
                m_LocalSelectionProvider.PrimarySelection = selectedItem.Tag;

                m_LocalSelectionProvider.SetSelection(selectedItem.Tag, selectedItem.Tag, selectedItem.SharedAddressList);
            }
        }

        private bool TryGetTcItem(Object aDgObject, out TCItem selectedItem)
        {
            selectedItem = aDgObject as TCItem;

            if (selectedItem == null)
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
