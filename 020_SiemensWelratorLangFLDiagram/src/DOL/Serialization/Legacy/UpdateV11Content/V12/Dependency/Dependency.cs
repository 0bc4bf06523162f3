using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV11Content.V12.Dependency
{
    /// <summary>
    ///  Dependency implementation
    /// </summary>
    /// <seealso cref="Siemens.Simatic.Lang.FLDiagram.DOL.Serialization.Dependency.BaseDependency" />
    /// <seealso cref="Siemens.Simatic.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV11Content.V12.Dependency.IDependency" />
    internal class Dependency : Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency.BaseDependency, IDependency
    {
        /// <summary>
        /// The identifier manager
        /// </summary>
        private IIdentManager m_IdentManager;

        /// <summary>
        /// The content has been changed flag
        /// </summary>
        private Boolean m_ContentHasBeenChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="Dependency"/> class.
        /// </summary>
        /// <param name="identManager">The ident manager.</param>
        /// <param name="errorFeedbackProvider">The error feedback provider.</param>
        /// <exception cref="ArgumentNullException">identManager</exception>
        public Dependency(IIdentManager identManager, Func<IErrorFeedback> errorFeedbackProvider) 
            : base(errorFeedbackProvider)
        {
            // Only the ident manager is checked here; the error feedback provider is handed to the
            // base class as given.
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }

            m_IdentManager = identManager;
        }

        /// <summary>
        /// Gets the ident manager.
        /// </summary>
        /// <value>
        /// The ident manager.
        /// </value>
        public IIdentManager IdentManager
        {
            get { return m_IdentManager; }
        }
        /// <summary>
        /// Gets a value indicating whether [content has been changed].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [content has been changed]; otherwise, <c>false</c>.
        /// </value>
        public bool ContentHasBeenChanged
        {
            // There is only this flag for the whole run; any update step can set it to true and
            // nothing shown resets it.
            get
            {
                return m_ContentHasBeenChanged;
            }
            set
            {
                m_ContentHasBeenChanged = value;
            }
        }
    }

}
