using System;

using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Rse;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.RSE.Interfaces;
using Siemens.Welrator.RSE.Locations;

namespace Siemens.Welrator.RSE.Logic.BusinessLogic.FeedbackLog
{
    /// <summary>Data structure for RseFeedbackLog.</summary>
    public class RseFeedbackLog : IFeedbackLog, IDisposable
    {
        private const string c_FeedbackCategoryRSE = "RSE";

        /// <summary>Constructor.</summary>
        /// <param name="cpuObject">RSECore object used to construct RSE locations.</param>
        /// <param name="messagePathFactory">Interface for access to DomainServices.FeedbackLog.</param>
        public RseFeedbackLog(IRSECoreObject cpuObject, IMessagePathFactory messagePathFactory)
        {
            m_IsDisposed = false;
            m_WorkingContext = null;
            m_RSELocationNavigator = null;
            m_sPLCObjectId = null;
            m_MessagePathFactory = messagePathFactory;

            // Without a factory every field stays null, so all logging returns null.
            if (messagePathFactory != null)
            {
                m_FeedbackContext = m_MessagePathFactory.FeedbackContext;

                if (cpuObject != null)
                {
                    // The ID must be set before the navigator is built, because the navigator
                    // takes m_sPLCObjectId.
                    SetCpuObjectID(cpuObject);
                    m_WorkingContext = cpuObject.GetWorkingContext();

                    if (m_WorkingContext != null)
                    {
                        // This default navigator points at RseSection.LastValidRseSection and is
                        // used by Log. It stays null when there is no working context.
                        m_RSELocationNavigator = new RSELocationNavigator(m_WorkingContext, m_sPLCObjectId, RseSection.LastValidRseSection);
                    }

                    // Without a core service there is no parent, and entries are logged at top
                    // level.
                    var cpuObjectCoreService = cpuObject.GetCoreService();

                    if (cpuObjectCoreService != null)
                    {
                        m_Parent = m_MessagePathFactory.GetMessageCell(cpuObjectCoreService);
                    }
                }
            }
        }

        /// <summary>Destructor</summary>
        ~RseFeedbackLog()
        {
            Dispose(false);
        }

        #region Interface method implementations

        /// <summary>Create an IMessageCell.</summary>
        /// <param name="messageId">MessageId will probably later be mapped to different display strings.</param>
        /// <param name="sParameter4MessageId">The string parameter for the message display string.</param>
        /// <returns>An IMessageCell.</returns>
        public IMessageCell Log(string messageId, string sParameter4MessageId = "")
        {
            // The display string always gets exactly one parameter, which is empty when none is
            // given.
            MessageCellParameters cellParams = new MessageCellParameters(m_RSELocationNavigator, new object[] { sParameter4MessageId });

            return LogG(messageId, cellParams);
        }
       

        /// <summary>Create an IMessageCell along with Goto information referring to the rseSection.</summary>
        /// <param name="messageId">MessageId will probably later be mapped to different display strings.</param>
        /// <param name="rseSection">RSE target for the goto.</param>
        /// <param name="sParameter4MessageId">The string parameter for the message display string.</param>
        /// <returns>An IMessageCell.</returns>
        public IMessageCell LogGoto(string messageId, RseSection rseSection, string sParameter4MessageId = "")
        {
            // A new navigator is built on every call, even when the working context or object ID
            // is null.
            MessageCellParameters cellParams = new MessageCellParameters(new RSELocationNavigator(m_WorkingContext, m_sPLCObjectId, rseSection), new object[] { sParameter4MessageId });

            return LogG(messageId, cellParams);
        }
        #endregion


        #region Implementation methods

        /// <summary>Central method for creating an IMessageCell.</summary>
        /// <param name="messageId">MessageId will probably later be mapped to different display strings.</param>
        /// <param name="cellParams">Parameters for the message display string.</param>
        /// <returns>An IMessageCell.</returns>
        private IMessageCell LogG(string messageId, MessageCellParameters cellParams)
        {
            IMessageCell messageCell = null;
            // With no feedback context, nothing is logged and null is returned. This happens when
            // the factory was null or after Dispose, so callers must accept null.
            if (m_FeedbackContext != null)
            {
                // With a parent, the entry is nested under the controller's own message cell.
                // Otherwise it goes in at top level.
                if (m_Parent != null)
                {
                    messageCell = m_FeedbackContext.Log(c_FeedbackCategoryRSE, messageId, DisplayStrategy.Message_FullText, cellParams, parent: m_Parent);           // Log with Parent
                }
                else
                {
                    messageCell = m_FeedbackContext.Log(c_FeedbackCategoryRSE, messageId, DisplayStrategy.Message_FullText, cellParams);                             // Log w/o Parent
                }
            }

            return messageCell;
        }

        /// <summary>Assign ObjectId (string representation) to private variable out of the passed cpuObject.</summary>
        /// <param name="cpuObject">RSECore object used to construct RSE locations.</param>
        private void SetCpuObjectID(IRSECoreObject cpuObject)
        {
            if (cpuObject != null && cpuObject.Id != null)
            {
                // The ID must be an ObjectId. Any other type makes this cast throw.
                m_sPLCObjectId = ((ObjectId)cpuObject.Id).ToString();
            }
        }
        #endregion

        #region Dispose pattern ? https://docs.microsoft.com/en-us/dotnet/standard/garbage-collection/implementing-dispose

        /// <summary>Public implementation of Dispose pattern callable by consumers.</summary>
        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization keeps the finalizer, and its assertion, from running once
            // Dispose was called.
            GC.SuppressFinalize(this);
        }

        /// <summary>Protected implementation of Dispose pattern.</summary>
        protected virtual void Dispose(bool userTriggered)
        {
            // A second Dispose, or the finalizer after a Dispose, does nothing.
            if (m_IsDisposed == false)
            {
                if (userTriggered == true)
                {
                    // "Normal" user triggered Dispose
                    m_MessagePathFactory = null;
                    m_FeedbackContext = null;
                    m_Parent = null;
                    m_RSELocationNavigator = null;
                    m_WorkingContext = null;
                    m_sPLCObjectId = null;
                }

                // This fires only on the finalizer path, where Dispose was never called.
                // References are dropped only on the explicit path above.
                RseHelper.Assert(userTriggered, "Missing call to Dispose. May result in unnecessary memory consumption!");

                m_IsDisposed = true;
            }
        }
        #endregion

        /// <summary>
        /// Setting a new parent changes where later entries are attached. Entries already logged
        /// keep their old parent.
        /// </summary>
        public IMessageCell Parent { get => m_Parent; set => m_Parent = value; }
        public IFeedbackContext Context { get => m_FeedbackContext; }

        #region Datamembers

        private IMessagePathFactory m_MessagePathFactory;               // Interface for access to DomainServices.FeedbackLog
        private IFeedbackContext m_FeedbackContext;                     // The actual log where we create feedback

        private IMessageCell m_Parent;                                  // Parent used to construct goto locations

        private RSELocationNavigator m_RSELocationNavigator;            // RSE location navigator used to construct goto locations

        private Siemens.Automation.Basics.IWorkingContext m_WorkingContext; // For Location construction

        private string m_sPLCObjectId;                                  // For Location construction

        private bool m_IsDisposed;                                       // For dispose pattern

        #endregion
    }
}
