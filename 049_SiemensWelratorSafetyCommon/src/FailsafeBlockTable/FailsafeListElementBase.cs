using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable
{
    /// <summary> An abstract class to extend <see cref="IFailsafeListElement"/>, in order to have the same handling */Destructor of the different classes </summary>
    public abstract class FailsafeListElementBase : IFailsafeListElement
    {
        #region Members

        private INotificationService m_NotificationService;

        #endregion

        #region Protected Members

        /// <summary>
        /// Gets or sets the F-Object in offline context.
        /// </summary>
        protected IFObject OfflineFObject { get; set; }

        /// <summary>Gets a  <see cref="IFObject"/>-Factory instance. Needed for encapsulate <see cref="ICoreObject"/> to f-object e.g. <see cref="IFCodeblock"/>.</summary>
        protected IFailsafeObjectFactory FailsafeObjectFactory { get; }

        /// <summary>
        /// Gets the F-Object in online context.
        /// </summary>
        protected IFObject OnlineFObject { get; set; }

        /// <summary>
        /// Gets the element instance object. (offline or online)
        /// </summary>
        protected ICoreObject ElementCoreObject => OfflineElementCoreObject ?? OnlineElementCoreObject;

        /// <summary>
        /// Gets the element offline instance object.
        /// </summary>
        protected ICoreObject OfflineElementCoreObject { get; set; }

        /// <summary>
        /// Gets the element online instance object.
        /// </summary>
        protected ICoreObject OnlineElementCoreObject => OnlineFObject != null && OnlineFObject.IsValid ? OnlineFObject.ExtractEncapsulatedCoreObject() : null;

        /// <summary> Property which indicates whether <see cref="ICoreObject"/> instance of offline failsafe object is valid.</summary>
        protected bool IsOfflineElementCoreObjectValid => OfflineFObject != null && OfflineFObject.IsValid;

        #endregion

        #region Private Members

        /// <summary>
        /// Gets the element object. (offline or online)
        /// </summary>
        private IFObject ElementObject => OfflineFObject ?? OnlineFObject;

        /// <summary> Gets the notification service instance. Used for read and write notification handling. </summary>
        protected INotificationService NotificationService
        {
            get
            {
                // Lookup is retried until an offline core object exists, so the service stays null
                // for elements that only have an online object.
                if (m_NotificationService == null && OfflineElementCoreObject != null)
                {
                    m_NotificationService = OfflineElementCoreObject.Persistence.GetService(typeof(INotificationService)) as INotificationService;
                }
                return m_NotificationService;
            }
        }

        /// <summary> Gets the instance of <see cref="IOfflineOnlineStatus"/></summary>
        protected IOfflineOnlineStatus OfflineOnlineStatus => OfflineElementCoreObject.GetService<IOfflineOnlineStatus>();

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="failsafeObjectFactory">The failsafe object factory.</param>
        /// <exception cref="ArgumentNullException">The exception will be thrown if <paramref name="failsafeObjectFactory"/> is null.</exception>
        protected FailsafeListElementBase(IFailsafeObjectFactory failsafeObjectFactory)
        {
            FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));
        }

        /// <summary>Gets the instance of <see cref="ICoreObject" />.</summary>
        /// <returns>Instance of <see cref="ICoreObject" /> or null, if the element is removed from block list.</returns>
        public ICoreObject CoreObject => ElementCoreObject;

        /// <summary>Checks if the object has got the according ID.</summary>
        /// <returns>True, if the object has got the according ID.</returns>
        /// <param name="core">The instance of <see cref="ICoreObject" />, which shall be checked for its ID.</param>
        public bool HasObjectID(ICoreObject core)
        {
            if (core == null) { throw new ArgumentNullException(nameof(core)); }
            // An element without any core object never matches, instead of comparing against a
            // null Id.
            if (ElementCoreObject == null) { return false; }
            return ElementCoreObject.Id == core.Id;
        }

        #endregion

        #region IFailsafeListElement

        /// <summary> Gets the name of the failsafe block list element.</summary>
        public MultiLanguageString Name
        {
            get
            {
                // Name has no fallback; an element with neither offline nor online object throws
                // rather than returning an empty name.
                if (OfflineFObject == null && OnlineFObject == null)
                {
                    throw new InvalidOperationException(nameof(Name));
                }
                return (MultiLanguageString)ElementObject.Name;
            }
        }

        /// <summary> Gets the timestamp, which indicates for results file the last compilation time.</summary>
        /// <returns>Timestamp of the last compilation. If now valid timestamp is available, the result would be System.DateTime(1900, 10, 1).</returns>
        public DateTime Timestamp => ElementTimestamp;

        /// <summary>Provides access to the <see cref="FailsafeBlockUsedAndCompiledState"/></summary>
        /// <returns><see cref="FailsafeBlockUsedAndCompiledState"/></returns>
        public FailsafeBlockUsedAndCompiledState UsedAndCompiled => ElementUsedAndCompiled;

        /// <summary>Provides the <see cref="FailsafeBlockUsedAndCompiledState"/> of the according list element.</summary>
        protected virtual FailsafeBlockUsedAndCompiledState ElementUsedAndCompiled => FailsafeBlockUsedAndCompiledState.Unknown;

        /// <summary>Provides the timestamp of the failsafe block. </summary>
        protected virtual DateTime ElementTimestamp => new DateTime(1900, 10, 1);

        #endregion

        /// <summary>
        /// Property which returns unique ID of an f-code block wrapped in <see cref="IFailsafeBlockListElement"/>.
        /// </summary>
        public string UniqueID => ElementCoreObject != null ? ElementCoreObject.Id.ToString() : string.Empty;
    }
}
