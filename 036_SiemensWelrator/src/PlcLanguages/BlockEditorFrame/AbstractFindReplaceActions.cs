using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.FindReplace;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// This abstract class encapsulates operations for a specific view, such as changing the selection of a found result.
    /// </summary>
    /// <remarks>
    /// All concrete implementing classes have to provide a public constructor that calls the respective base constructor.
    /// This is needed because during document start the view is registered by its type name at a respective resource with
    /// an instance of this abstract class. All instances are created by calling these public constructors.
    /// </remarks>
    public abstract class AbstractFindReplaceActions : IFindReplaceActions, IDisposable
    {
        #region Fields

        /// <summary>
        /// The constructor sets this to WholeWordsOnly | MatchCase, which is 0x004 | 0x008 = 0x00C.
        /// Subclasses that override EnabledFindReplaceOptions may bypass this field.
        /// </summary>
        private FindReplaceOptions m_DefaultFindReplaceOptions;

        #endregion

        #region Events

        /// <inheritdoc/>
        public event EventHandler<FindReplaceEventArgs> EndOfEditorReached;

        /// <inheritdoc/>
        public event EventHandler<FindReplaceEventArgs> StartOfEditorReached;

        /// <inheritdoc/>
        public event EventHandler Disposed;

        /// <summary>
        /// Is called, if the enabled options change, e.g. if the exact search should be enabled or disabled.
        /// </summary>
        public event EventHandler FindReplaceOptionsChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a reference on the shared lastFindReplaceOptions 
        /// </summary>
        public FindReplaceDataContainerBase SharedFindReplaceDataContainerBase { get; set; }

        /// <summary>
        /// Gets the command processor
        /// </summary>
        protected ICommandProcessor CommandProcessor
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets thew view
        /// </summary>
        public IView View
        {
            get;
            private set;
        }


        /// <summary>
        /// Gets the currently enabled FindReplace options for the view.
        /// </summary>
        /// <remarks>Is needed in order to enable / disable specific options for specific views</remarks>
        public virtual FindReplaceOptions EnabledFindReplaceOptions
        {
            get { return m_DefaultFindReplaceOptions; }
            // Setting the options does not raise FindReplaceOptionsChanged. Callers that change
            // them must call OnFindReplaceOptionsChanged.
            set { m_DefaultFindReplaceOptions = value; }
        }

        /// <inheritdoc/>
        public int Index { get; }

        /// <inheritdoc/>
        public virtual bool ReadOnly { get { return true; } }
        #endregion

        #region Concstructor / Destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractFindReplaceActions"/> class.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="index">The index.</param>
        protected AbstractFindReplaceActions(IView view, ICommandProcessor commandProcessor, int index)
        {
            // View and commandProcessor are not checked for null.
            this.CommandProcessor = commandProcessor;
            this.View = view;
            this.Index = index;

            this.m_DefaultFindReplaceOptions = FindReplaceOptions.WholeWordsOnly | FindReplaceOptions.MatchCase;
        }
        #endregion

        #region Public Methods

        /// <inheritdoc/>
        public virtual void FindNext(FindReplaceEventArgs arguments)
        {
            // Only FindNext rejects null arguments. FindFirst and FindLast pass null on to the
            // event handlers.
            if (arguments == null)
            {
                throw new ArgumentNullException(nameof(arguments));
            }

            // The base view has nothing to search, so a search immediately reports the boundary in
            // its direction: Up reports the start and Down reports the end. Any other direction
            // raises no event.
            switch (arguments.Direction)
            {
                case FindReplaceEventArgs.SearchDirection.Up:
                    OnStartOfEditorReached(arguments);
                    break;
                case FindReplaceEventArgs.SearchDirection.Down:
                    OnEndOfEditorReached(arguments);
                    break;

            }
        }

        /// <inheritdoc/>
        public virtual void FindFirst(FindReplaceEventArgs arguments)
        {
            // A forward search from the start finds nothing here, so the end of the editor is
            // reported at once. FindLast reports the start for the same reason.
            OnEndOfEditorReached(arguments);
        }

        /// <inheritdoc/>
        public virtual void FindLast(FindReplaceEventArgs arguments)
        {
            OnStartOfEditorReached(arguments);
        }

        /// <inheritdoc/>
        public virtual void ReplaceFirst(FindReplaceEventArgs arguments)
        {
        }

        /// <inheritdoc/>
        public virtual void ReplaceLast(FindReplaceEventArgs arguments)
        {
        }

        /// <inheritdoc/>
        public virtual void ReplaceNext(FindReplaceEventArgs arguments)
        {
        }

        /// <inheritdoc/>
        public virtual int ReplaceAll(FindReplaceEventArgs arguments)
        {
            // No replacement is done, so the count is always 0 here.
            return 0;
        }
        #endregion

        #region IDisposable members
        /// <inheritdoc/>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the current instance
        /// </summary>
        /// <param name="disposing"><c>true</c> if managed resources should be disposed. <c>False</c> otherwise.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The references are cleared before Disposed is raised. Handlers therefore see
                // View and CommandProcessor as null and cannot use them.
                SharedFindReplaceDataContainerBase = null;
                this.CommandProcessor = null;
                this.View = null;

                if (this.Disposed != null)
                {
                    this.Disposed(this, System.EventArgs.Empty);
                }
            }
        }
        #endregion

        #region OnStartOfEditorReached, OnEndOfEditorReached

        /// <summary>
        /// Called if the Find algorithm reached the end of the current editor.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        protected void OnEndOfEditorReached(FindReplaceEventArgs arguments)
        {
            // Handlers run synchronously on the caller's thread. Without subscribers, nothing
            // happens.
            if (this.EndOfEditorReached != null)
            {
                this.EndOfEditorReached(this, arguments);
            }
        }

        /// <summary>
        /// Called if the Find algorithm reached the start of the current editor.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        protected void OnStartOfEditorReached(FindReplaceEventArgs arguments)
        {
            if (this.StartOfEditorReached != null)
            {
                this.StartOfEditorReached(this, arguments);
            }
        }
        #endregion

        #region OnFindReplaceOptionsChanged
        /// <summary>
        /// Called if the FindReplaceOptions changed.
        /// </summary>
        protected void OnFindReplaceOptionsChanged()
        {
            if (this.FindReplaceOptionsChanged != null)
            {
                this.FindReplaceOptionsChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region FindReplaceOptions enum
        /// <summary>
        /// define all options for the FindReplace options.
        /// </summary>
        [Flags]
        public enum FindReplaceOptions
        {
            /// <summary>
            /// nothing is enabled
            /// </summary>
            None = 0,

            /// <summary>
            /// searching only whole words
            /// </summary>
            WholeWordsOnly = 0x004,

            /// <summary>
            /// searching case sensitive
            /// </summary>
            MatchCase = 0x008,

            /// <summary>
            /// find in substructures available
            /// </summary>
            FindInSubStructures = 0x010,

            /// <summary>
            /// find in hidden texts available
            /// </summary>
            FindInHiddenTexts = 0x020,

            /// <summary>
            /// Use of wildcards
            /// </summary>
            UseWildCards = 0x040,

            /// <summary>
            /// Use regular expressions
            /// </summary>
            UseRegularExpressions = 0x080,

            /// <summary>
            /// Only search within the current scope
            /// </summary>
            Scope = 0x100,

            /// <summary>
            /// all options enabled
            /// </summary>
            All = WholeWordsOnly | MatchCase | FindInSubStructures | FindInHiddenTexts | UseWildCards | UseRegularExpressions | Scope,

            Case = MatchCase,

            FindInHiddenText = FindInHiddenTexts,
            // The search direction, as the text editor's find and replace (006) names it.
            UpDown = 0x200
        }
        #endregion
    }
}
