namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Rules
{
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;

    /// <summary>
    /// Base class for rules.
    /// </summary>
    internal abstract class Rule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Rule" /> class.
        /// </summary>
        protected Rule()
        {
            // The parameterless constructor leaves all three references null, so a rule built this
            // way has no offline model, online model or load context; derived rules must treat
            // each as possibly absent.
            this.m_OfflineModel = null;
            this.m_OnlineModel = null;
            this.m_PlusLoadContext = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Rule"/> class.
        /// </summary>
        /// <param name="offlineModel">The offline model used by the rule.</param>
        /// <param name="onlineModel">The online model used by the rule.</param>
        /// <param name="loadContext">The load context given to the rule.</param>
        protected Rule(IOfflineModel offlineModel, IOnlineModel onlineModel, IPlusLoadContext loadContext)
        {
            // Arguments are stored as given, with no null check, so any of the three may be null
            // here too.
            this.m_OfflineModel = offlineModel;
            this.m_OnlineModel = onlineModel;
            this.m_PlusLoadContext = loadContext;
        }

        /// <summary>
        /// Gets the offline model used by the rule. May return <code>null</code>.
        /// </summary>
        public IOfflineModel OfflineModel
        {
            get { return this.m_OfflineModel; }
        }

        /// <summary>
        /// Gets the online model used by the rule. May return <see langword="null" />.
        /// </summary>
        public IOnlineModel OnlineModel
        {
            get { return this.m_OnlineModel; }
        }

        /// <summary>
        /// Gets the load context given to the rule.
        /// </summary>
        public IPlusLoadContext LoadContext
        {
            // Unlike the model properties, this can also return null, either from the
            // parameterless constructor or from a null argument.
            get { return this.m_PlusLoadContext; }
        }

        /// <summary>
        /// Readonly: the models and context are fixed at construction and cannot be swapped during
        /// a rule's lifetime.
        /// </summary>
        private readonly IOfflineModel m_OfflineModel;

        private readonly IOnlineModel m_OnlineModel;

        private readonly IPlusLoadContext m_PlusLoadContext;
    }
}
