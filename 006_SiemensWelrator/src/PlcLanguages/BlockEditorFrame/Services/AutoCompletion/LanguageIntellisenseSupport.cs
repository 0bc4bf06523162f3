/*
 * Configures and exposes auto-completion for a block editor by handing nearly every setting and
 * most events to one LanguageSolutionProvider, which the constructor builds with a fixed
 * contributor tree, option storage and five-column display layout. Settings such as working
 * context, reference block, controller target, keywords and pin types go straight into that
 * provider. CreateFinishProvider wraps a TextBox in a selected-solution object that shares this
 * instance's converter and listener. SolutionSelected handlers reach only the finish provider that
 * exists when they subscribe, so CreateFinishProvider must run first. NamespaceProvider and
 * ReferenceBlock cannot both be set, and session data is kept only for the RequiredData reason.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using IBusinessLogicObject = Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal abstract class LanguageIntellisenseSupport : IDlc, IIntellisenseSupportInternal, IIntellisenseSupport, IIntellisenseSupportPrototype, IViewSessionState
    {
        /// <summary>
        /// Owned provider that holds the real state; the forwarding properties and the
        /// SolutionsAvailable, ConfirmIntellisense and ButtonPressed events all act on it.
        /// </summary>
        private readonly LanguageSolutionProvider m_SolutionProvider;
        /// <summary>
        /// Null until CreateFinishProvider runs and replaced on each later call, so handlers
        /// already added stay on the earlier instance.
        /// </summary>
        private AutoCompletionSelectedSolution m_FinishProvider;
        /// <summary>
        /// One listener for the lifetime of this object, handed to every finish provider and
        /// returned by CreateSelectedSolutionListener.
        /// </summary>
        private readonly AutoCompletionSolutionListener m_SelectedSolutionListener;
        private readonly TypeConverter m_TypeConverter;
        /// <summary>
        /// Opaque value stored by RestoreSession and returned by GetSession, both only for
        /// SessionReason.RequiredData.
        /// </summary>
        private object m_SessionObject;

        public abstract IIntellisenseSupport Clone();

        public IInstructionService InstructionService
        {
            get { return m_SolutionProvider.InstructionService; }
            set { m_SolutionProvider.InstructionService = value; }
        }

        public INamespaceProvider NamespaceProvider
        {
            get { return m_SolutionProvider.NamespaceProvider; }
            set
            {
                // The check reads the ReferenceBlock getter, which is non-null only when a
                // business logic block is set; the ReferenceBlock setter makes the reverse check,
                // so whichever of the two is set first locks out the other.
                if (ReferenceBlock != null)
                    throw new InvalidOperationException("Setting both properties NamespaceProvider and ReferenceBlock is not supported.");

                m_SolutionProvider.NamespaceProvider = value;
            }
        }

        /// <summary>
        /// Builds the layout of the solution list: one icon column 16 wide followed by four text
        /// columns, with the widths given here.
        /// </summary>
        private static AutoCompletionDisplayInfo CreateDisplayInfo()
        {
            return new AutoCompletionDisplayInfo {
                    {AutoCompleteSolutionColumnType.Icon, "Icon", 16},
                    {AutoCompleteSolutionColumnType.Text, "Name", 180},
                    {AutoCompleteSolutionColumnType.Text, "Info", 100},
                    {AutoCompleteSolutionColumnType.Text, "Extra", 100},
                    {AutoCompleteSolutionColumnType.Text, "Comment", 100}
                    };
        }

        /// <summary>
        /// Contributor tree handed to the provider: block interface first, then a nested group of
        /// labels, keywords and custom solutions, then a nested group of tags, blocks and symbolic
        /// constants, then library elements, named value types, named values and matching types.
        /// </summary>
        private static ContributorGroup CreateContributors()
        {
            return new ContributorGroup {
                DefaultContributors.BlockInterface,
                new ContributorGroup {
                    DefaultContributors.Label,
                    DefaultContributors.Keyword,
                    DefaultContributors.CustomSolutions
                },
                new ContributorGroup
                    {
                        DefaultContributors.TagByAddress,
                        DefaultContributors.TagByName,
                        DefaultContributors.DataBlock,
                        DefaultContributors.OrganizationBlock,
                        DefaultContributors.CodeBlock,
                        DefaultContributors.SymbolicConstant
                    },
                DefaultContributors.LibraryElement,
                DefaultContributors.NamedValueType,
                DefaultContributors.NamedValue,
                DefaultContributors.MatchingType
                };
        }

        /// <summary>
        /// The two flags go into the option storage, which the provider receives; the converter
        /// created here is the one given to every finish provider.
        /// </summary>
        protected LanguageIntellisenseSupport(bool omitStructure, bool showAdditionalArrayEntry)
        {
            NameObjectCollection options = AutoCompletionOptions.CreateStorage(omitStructure, showAdditionalArrayEntry);

            m_SolutionProvider = new LanguageSolutionProvider(CreateContributors(), options, CreateDisplayInfo());
            m_SelectedSolutionListener = new AutoCompletionSolutionListener();
            m_TypeConverter = new SolutionTypeConverter();
        }

        /// <summary>
        /// Storing the context forwards to the provider, which creates a new service provider for a
        /// non-null context and frees cached results; the method always reports success.
        /// </summary>
        public bool Attach(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
            return true;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        public void Detach()
        {
        }

        public IDlc Clone(IWorkingContext workingContext)
        {
            return null;
        }

        public PreDetachResults CanUnload
        {
            get { return PreDetachResults.Unloadable; }
        }

        public string ClassName
        {
            get { return GetType().FullName; }
        }

        public IWorkingContext WorkingContext
        {
            get { return m_SolutionProvider.WorkingContext; }
            set { m_SolutionProvider.WorkingContext = value; }
        }

        public IAutoCompletionSolutionProvider SolutionProvider
        {
            get { return m_SolutionProvider; }
        }

        public List<ISplSwType> PinTypes
        {
            // Write-only: each set clears the allowed types first, so null leaves the collection
            // empty instead of keeping the old types.
            set
            {
                m_SolutionProvider.PinTypes.Clear();

                if (value != null)
                    m_SolutionProvider.PinTypes.AddTypes(value);
            }
        }

        public ISplSwType PreferredType
        {
            get { return m_SolutionProvider.PreferredType; }
            set { m_SolutionProvider.PreferredType = value; }
        }

        [Obsolete("will be removed")]
        public bool OldListKept
        {
            get { return false; }
        }

        public ICoreObject ReferenceBlock
        {
            // Returns the core object only when the provider's block is an IBusinessLogicObject,
            // otherwise null.
            get { return (m_SolutionProvider.ReferenceBlock as IBusinessLogicObject)?.CoreObject; }

            set
            {
                if (NamespaceProvider != null)
                    throw new InvalidOperationException("Setting both properties NamespaceProvider and ReferenceBlock is not supported.");

                // A block that cannot be resolved, or is not an IIECPLObject, raises
                // ArgumentException before any state changes.
                var bl = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(value) as IIECPLObject;

                if (bl == null)
                    throw new ArgumentException("couldn't find business logic object");

                // WorkingContext must come first: the provider's ControllerTarget setter throws
                // without one and loads its services from it. When ReferenceBlock is set
                // afterwards, its target equals the one just stored, so the provider only records
                // it and does not rebuild the filters a second time.
                WorkingContext = bl.DlcLocater().WorkingContext;
                m_SolutionProvider.ControllerTarget = bl.ControllerTarget;
                m_SolutionProvider.ReferenceBlock = bl;
            }
        }

        public ICoreObject ControllerTarget
        {
            get { return m_SolutionProvider.ControllerTarget; }
            set { m_SolutionProvider.ControllerTarget = value; }
        }

        public IList<IIntellisenseKeyword> Keywords
        {
            get { return m_SolutionProvider.Keywords; }
            set { m_SolutionProvider.Keywords = value; }
        }

        public IList<IAutoCompletionCustomSolution> CustomSolutions
        {
            get { return m_SolutionProvider.CustomSolutions; }
            set { m_SolutionProvider.CustomSolutions = value; }
        }

        public SearchKind KindOfSearch
        {
            get { return m_SolutionProvider.KindOfSearch; }
            set { m_SolutionProvider.KindOfSearch = value; }
        }

        public TypeConverter TypeConverter
        {
            // Each read returns a new converter instance, separate from the one in
            // m_TypeConverter.
            get { return new SolutionTypeConverter(); }
        }

        public IAutoCompletionSelectedSolution CreateFinishProvider(System.Windows.Forms.Control control)
        {
            // Null throws ArgumentNullException, and any control other than a TextBox throws
            // NotSupportedException.
            if (control == null)
                throw new ArgumentNullException("control");

            if(!(control is System.Windows.Forms.TextBox))
                throw new NotSupportedException("Only TextBox control is supported at the moment.");

            // The result is kept so that SolutionSelected subscriptions can attach to it.
            m_FinishProvider = GetFinishProvider(control as System.Windows.Forms.TextBox);

            return m_FinishProvider;
        }

        public ISelectedSolutionListener CreateSelectedSolutionListener()
        {
            return m_SelectedSolutionListener;
        }

        public void ClearCache()
        {
            // Also resets the provider's last path, so the next full-list search runs the search
            // again.
            m_SolutionProvider.FreeResources();
        }

        public event EventHandler SolutionSelected
        {
            add
            {
                // Handlers added while no finish provider exists are dropped without error.
                if(m_FinishProvider != null)
                    m_FinishProvider.SolutionSelected += value;
            }
            remove
            {
                if(m_FinishProvider != null)
                    m_FinishProvider.SolutionSelected -= value;
            }
        }

        public event EventHandler SolutionsAvailable
        {
            add { m_SolutionProvider.SolutionsAvailable += value; }
            remove { m_SolutionProvider.SolutionsAvailable -= value; }
        }

        public event ConfirmIntellisenseEventHandler ConfirmIntellisense
        {
            add { m_SolutionProvider.ConfirmIntellisense += value; }
            remove { m_SolutionProvider.ConfirmIntellisense -= value; }
        }

        public event EventHandler ButtonPressed
        {
            add { m_SolutionProvider.ButtonPressed += value; }
            remove { m_SolutionProvider.ButtonPressed -= value; }
        }

        public object GetSession(SessionReason sessionReason)
        {
            // Any reason other than RequiredData yields null, and RestoreSession ignores it in the
            // same way.
            if (sessionReason == SessionReason.RequiredData)
                return m_SessionObject;
            else
                return null;
        }

        public void RestoreSession(object session, SessionReason sessionReason)
        {
            if (sessionReason == SessionReason.RequiredData)
                m_SessionObject = session;
        }

        /// <summary>
        /// Override point for derived classes; the default wires the text box to the shared
        /// converter and listener.
        /// </summary>
        protected virtual AutoCompletionSelectedSolution GetFinishProvider(System.Windows.Forms.TextBox control)
        {
            return new AutoCompletionSelectedSolution(control, m_TypeConverter, m_SelectedSolutionListener);
        }
    }
}
