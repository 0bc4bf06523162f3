/*
 * Editor logic for an IEC text editor that takes its compile unit, code block and modification
 * target from LanguageServiceProvider on demand, and caches the compile unit and its identifiers
 * once found. NetID follows the compile unit's RefID. IsCompileUnitFlushable combines the state of
 * both core objects, and CodeModified stamps Timestamps before notifying the modification target.
 * ServicesInitialized loads the undo manager and tracks DuringUndo from its Executing and Executed
 * events, while Dispose detaches those handlers and closes the lazily created data bag manager.
 * The file also defines the edit-action event arguments, the intellisense data holders returned by
 * GetIntellisenseData, and extensions that turn TypeClass values into ISplSwType instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.PortableEntities;
using Siemens.Automation.CommonServices.Commands;
using Siemens.Automation.CommonServices.EditorServices.PrinterService;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.PLLogic;
using Siemens.Automation.CommonServices.TextEditor.PrinterService;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Common.Basics.IoC;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.Documents.DocumentService.Internal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Utilities;
using Siemens.Welrator.Lang.IPI.External.Utilities;
using Siemens.Welrator.Lang.MC7plus.External.Utilities;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.API.Workflow;
using Siemens.Welrator.Lang.Model.Types;
using Siemens.Welrator.Lang.Model.Utilities;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Internal.SuperTypeCheck;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.Lang.Words;
using Siemens.Welrator.PlcLanguages.Axis.MotionControlUtilities;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockInterface.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Common.Utilities;
using Siemens.Welrator.PlcLanguages.CrossReferenceService.CrossReference.External;
using Siemens.Welrator.PlcLanguages.CrossReferenceService.CrossReference.External.Workflow;
using Siemens.Welrator.PlcLanguages.DataBag;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.Infrastructure.Internal.API;
using Siemens.Welrator.PlcLanguages.Language;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Stl.Common.Words;
using Siemens.Welrator.PlcLanguages.Stl.Intellisense;
using Siemens.Welrator.PlcLanguages.Stl.STLLanguageDefinition.Internal;
using Siemens.Welrator.PlcLanguages.Stl.Words;
using Siemens.Welrator.PlcLanguages.SyntaxHighlighting;
using Siemens.Welrator.PlcLanguages.Table;
using Siemens.Welrator.PlcLanguages.TextEditorModel.Core;
using Siemens.Welrator.PlcLanguages.UserInputHandling;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.EventHandling;
using Siemens.Welrator.PlcLanguages.Utilities.IEnumerableUtilities;

namespace Siemens.Welrator.PlcLanguages.IECPLTextEditor
{
    public class IECPLLogic : PLLogicBase, IIdentification, IAccessObjectProvider, IUseLanguageServices
    {
        public const string CmdIDBrivobexPLLSetBookmarkExpando = "IECPL.SCLPLL.SetBookmarkExpando";
        public const string CmdIDBrivobexPLLSetFoldingExpando = "IECPL.SCLPLL.SetFoldingExpando";

        /// <summary>
        /// Set after the first Dispose call so that owned objects are released only once;
        /// base.Dispose still runs on every call.
        /// </summary>
        private bool m_Disposed;
        /// <summary>
        /// Cache behind DataTag; null means not yet resolved, and a null result from the provider
        /// leaves it unresolved, so the next read asks again.
        /// </summary>
        private object m_DataTag;
        /// <summary>
        /// Backing field of the lazy IECPLCompileUnitDataBagManager property; this instance owns it
        /// and closes it in Dispose.
        /// </summary>
        private IECPLCompileUnitDataBagManager m_IECPLCompileUnitDataBagManager;
        private object m_ComponentIdentifier;
        private object m_ContextIdentifier;
        private object m_ControlIdentifier;
        private MultiLanguageString m_ComponentLocation = (MultiLanguageString)string.Empty;


        public event EventHandler LastCaretPositionHandler;
        public event EventHandler<IECPLEditActionEventArgs> EditActionHandler;


        /// <summary>
        /// Resolved on every read rather than cached, so it is null whenever
        /// LanguageServiceProvider is unset or provides no ICodeBlock.
        /// </summary>
        public ICodeBlock CodeBlock
        {
            get
            {
                ICodeBlock codeBlock = null;

                if (LanguageServiceProvider != null)
                {
                    codeBlock = LanguageServiceProvider.GetLanguageService(typeof(ICodeBlock)) as ICodeBlock;
                }
                return codeBlock;
            }
        }

        /// <summary>
        /// The getter resolves the "CompileUnit" language service on first read and recomputes
        /// NetID from it: RefID when it is an ICompileUnit, otherwise -1.
        /// </summary>
        public virtual object DataTag
        {
            get
            {
                if (m_DataTag == null && LanguageServiceProvider != null)
                {
                    m_DataTag = LanguageServiceProvider.GetLanguageService("CompileUnit");

                    var cunit = m_DataTag as ICompileUnit;
                    NetID = (cunit != null) ? cunit.RefID : -1;
                }
                return m_DataTag;
            }
            set
            {
                m_DataTag = value;

                // Reads back through the getter, so assigning null while a provider is set
                // re-resolves the "CompileUnit" service, and NetID takes that unit's RefID instead
                // of -1.
                var cunit = DataTag as ICompileUnit;
                NetID = (cunit != null) ? cunit.RefID : -1;
            }
        }

        /// <summary>
        /// False as soon as the compile unit or the code block is missing, deleted or being
        /// deleted, or the compile unit's context is read-only. The compile unit checks come first,
        /// so a read-only context returns false without resolving the code block.
        /// </summary>
        public bool IsCompileUnitFlushable
        {
            get
            {
                if (CompileUnit?.CoreObject == null)
                {
                    return false;
                }
                if (CompileUnit.CoreObject.IsDeleted || CompileUnit.CoreObject.IsDeleting)
                {
                    return false;
                }
                if (CompileUnit.CoreObject.Context.IsReadOnly)
                {
                    return false;
                }

                // Read once into a local because CodeBlock queries the provider on every access.
                var currentCodeBlock = CodeBlock;
                if (currentCodeBlock?.CoreObject == null || currentCodeBlock.CoreObject.IsDeleting || currentCodeBlock.CoreObject.IsDeleted)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// -1 when DataTag is not an ICompileUnit; updated only where DataTag is lazily resolved or
        /// assigned.
        /// </summary>
        public int NetID { get; private set; }

        public virtual ILanguageServiceProvider LanguageServiceProvider { get; set; }

        public IContentTimestamps Timestamps { get; }

        public IUndoManager UndoManager { get; private set; }

        /// <summary>
        /// True between the undo manager's Executing and Executed events; stays false until
        /// ServicesInitialized has subscribed to them.
        /// </summary>
        public bool DuringUndo { get; private set; }

        public IECPLLogic()
        {
            Timestamps = new ContentTimestamps();
        }

        /// <summary>
        /// Owned objects are released only when disposing is true and only while not yet disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!m_Disposed)
            {
                // if disposing is True dispose all other objects
                if (disposing)
                {
                    if (m_IECPLCompileUnitDataBagManager != null)
                    {
                        // The handler is removed before Close, so a change notification raised
                        // during or after closing no longer reaches this instance; clearing the
                        // field keeps the manager from being closed twice.
                        m_IECPLCompileUnitDataBagManager.DataBagChanged -= OnCompileUnitDataBagChanged;
                        m_IECPLCompileUnitDataBagManager.Close();
                        m_IECPLCompileUnitDataBagManager = null;
                    }

                    if (UndoManager != null)
                    {
                        UndoManager.Executing -= UndoManagerExecuting;
                        UndoManager.Executed -= UndoManagerExecuted;
                    }
                }
            }
            base.Dispose(disposing);
            m_Disposed = true;
        }

        /// <summary>
        /// Returns null, not an empty array, when no code block is available; otherwise a
        /// single-element array holding the code block's core object.
        /// </summary>
        public ICoreObject[] GetAccessObjects()
        {
            var codeBlock = CodeBlock;
            if (codeBlock == null)
            {
                return null;
            }
            return new[] { codeBlock.CoreObject };
        }

        /// <summary>
        /// Returns a manager that is already opened, bound to the current CompileUnit and
        /// subscribed to OnCompileUnitDataBagChanged. The caller owns it; Dispose closes only the
        /// instance stored by the lazy property.
        /// </summary>
        protected IECPLCompileUnitDataBagManager CreateCompileUnitDataBagManager()
        {
            var mgr = new IECPLCompileUnitDataBagManager(CompileUnit);
            mgr.Open();
            mgr.DataBagChanged += OnCompileUnitDataBagChanged;
            return mgr;
        }

        /// <summary>
        /// Hook method that is called when the data of the compile unit change in the database.
        /// </summary>
        protected virtual void OnCompileUnitDataBagChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Lazily resolves to the Id of the core object of the compile unit's parent; stays null
        /// while no provider or compile unit is available.
        /// </summary>
        public object ContextIdentifier
        {
            get
            {
                if (m_ContextIdentifier == null && LanguageServiceProvider != null)
                {
                    var cunit = LanguageServiceProvider.GetLanguageService("CompileUnit") as ICompileUnit;
                    if (cunit != null)
                    {
                        m_ContextIdentifier = cunit.Parent.CoreObject.Id;
                    }
                }
                return m_ContextIdentifier;
            }
            // Throws once a value is held, including one cached by the getter, so an explicit
            // value must be assigned before the first read.
            set
            {
                if (m_ContextIdentifier != null)
                {
                    throw new InvalidOperationException("ContextIdentifier can only be set once!");
                }
                m_ContextIdentifier = value;
            }
        }

        /// <summary>
        /// Lazily resolves to the Id of the compile unit's own core object, unlike
        /// ContextIdentifier, which uses the parent's.
        /// </summary>
        public object ComponentIdentifier
        {
            get
            {
                if (m_ComponentIdentifier == null && LanguageServiceProvider != null)
                {
                    var cunit = LanguageServiceProvider.GetLanguageService("CompileUnit") as ICompileUnit;
                    if (cunit != null)
                    {
                        m_ComponentIdentifier = cunit.CoreObject.Id;
                    }
                }
                return m_ComponentIdentifier;
            }
            // Set-once like ContextIdentifier, and it also rejects null with
            // ArgumentNullException.
            set
            {
                if (m_ComponentIdentifier != null)
                {
                    throw new InvalidOperationException("ComponentIdentifier can only be set once!");
                }
                if (value == null)
                {
                    throw new ArgumentNullException("value", "ComponentIdentifier cannot be null!");
                }
                m_ComponentIdentifier = value;
            }
        }

        /// <summary>
        /// Has no lazy lookup; stays null until set, and cannot be changed after that.
        /// </summary>
        public object ControlIdentifier
        {
            get
            {
                return m_ControlIdentifier;
            }
            set
            {
                if (m_ControlIdentifier != null)
                {
                    throw new InvalidOperationException("ControlIdentifier can only be set once!");
                }
                if (value == null)
                {
                    throw new ArgumentNullException("value", "ControlIdentifier cannot be null!");
                }
                m_ControlIdentifier = value;
            }
        }

        public MultiLanguageString ComponentLocation
        {
            get
            {
                return m_ComponentLocation;
            }
            set
            {
                m_ComponentLocation = value;
            }
        }

        /// <summary>
        /// Null whenever DataTag holds something other than an ICompileUnit; reading it can trigger
        /// DataTag's lazy lookup.
        /// </summary>
        public ICompileUnit CompileUnit
        {
            get
            {
                return DataTag as ICompileUnit;
            }
        }

        /// <summary>
        /// Delegates to StringSanitizer with the MultiLineSkipCRText rule set and null as the third
        /// argument.
        /// </summary>
        public override string RemoveSpecialCharacters(string text)
        {
            return Siemens.Welrator.Lang.UserInputHandling.StringSanitizer.Sanitize(text, Siemens.Welrator.Lang.UserInputHandling.RuleSet.MultiLineSkipCRText, null);
        }

        #region IECPLCompileUnitDataBagManager

        /// <summary>
        /// The first access creates, opens and subscribes the manager through
        /// CreateCompileUnitDataBagManager. Later accesses return the same instance, which stays
        /// bound to the CompileUnit that was current at that first access.
        /// </summary>
        public IECPLCompileUnitDataBagManager IECPLCompileUnitDataBagManager => m_IECPLCompileUnitDataBagManager ?? (m_IECPLCompileUnitDataBagManager = CreateCompileUnitDataBagManager());

        #endregion IECPLCompileUnitDataBagManager

        #region Cross reference

        /// <summary>
        /// Returns null here; derived classes can override it to supply completion data.
        /// </summary>
        public virtual IntellisenseDataExtended GetIntellisenseData(ChangeRange crTarget, bool startedByShortCut)
        {
            return null;
        }

        #endregion Cross reference

        #region Compile

        /// <summary>
        /// This method should be called from classes that derive from this class after the editor was modified.
        /// </summary>
        /// <remarks>
        /// It resolves the <see cref="T:Siemens.Simatic.PlcLanguages.BlockEditorFrame.IModificationTarget" /> service
        /// and calls <see cref="M:Siemens.Simatic.PlcLanguages.BlockEditorFrame.IModificationTarget.Modified" />on the service if it is not null.
        /// </remarks>
        public virtual void CodeModified()
        {
            // The target is resolved on each call, so a modification target registered after
            // construction is still notified.
            IModificationTarget target = null;

            if (LanguageServiceProvider != null)
            {
                target = LanguageServiceProvider.GetLanguageService(typeof(IModificationTarget)) as IModificationTarget;
            }

            // The timestamp is updated even when no IModificationTarget is available.
            Timestamps.SetCodeModified();
            if (target != null)
            {
                target.Modified(this);
            }
        }

        /// <summary>
        /// Raises LastCaretPositionHandler with empty arguments; does nothing without subscribers.
        /// </summary>
        public void SendLastCaretEvent()
        {
            if (LastCaretPositionHandler != null)
            {
                LastCaretPositionHandler(this, new EventArgs());
            }
        }

        /// <summary>
        /// Wraps isFlushing in IECPLEditActionEventArgs; does nothing without subscribers.
        /// </summary>
        public virtual void SendEditActionEvent(bool isFlushing)
        {
            if (EditActionHandler != null)
            {
                EditActionHandler(this, new IECPLEditActionEventArgs(isFlushing));
            }
        }
        #endregion Compile

        #region IUndoEnable Members

        /// <summary>
        /// Must run before DuringUndo can change: it loads the undo manager through
        /// WorkingContext.DlcManager and subscribes to its Executing and Executed events, which
        /// Dispose later removes.
        /// </summary>
        public virtual void ServicesInitialized()
        {
            UndoManager = WorkingContext.DlcManager.Load(Utilities.DlcIds.Platform.CommonServices.UndoManager) as IUndoManager;

            if (UndoManager != null)
            {
                UndoManager.Executing += UndoManagerExecuting;
                UndoManager.Executed += UndoManagerExecuted;
            }
        }

        /// <summary>
        /// Clears DuringUndo when the undo manager finishes executing.
        /// </summary>
        protected virtual void UndoManagerExecuted(object sender, UndoEventArgs e)
        {
            DuringUndo = false;
        }

        protected virtual void UndoManagerExecuting(object sender, UndoEventArgs e)
        {
            DuringUndo = true;
        }

        #endregion
    }

    /// <summary>
    /// Carries whether the edit action came from a flush; SendEditActionEvent always passes the
    /// flag explicitly, so the default of true applies only when the constructor is called without
    /// an argument.
    /// </summary>
    public class IECPLEditActionEventArgs : EventArgs
    {
        /// <summary>
        /// is true if IECPLEditActionEventArgs are send via IECPLTextEditor.Flush()
        /// </summary>
        public bool IsFlushing { get; }
        public IECPLEditActionEventArgs(bool isFlushing = true)
        {
            IsFlushing = isFlushing;
        }
    }

    /// <summary>
    /// Intellisense request data: the search kind, the accepted operand types, and either keywords
    /// or custom completion solutions, plus an optional preferred type.
    /// </summary>
    public class IntellisenseData
    {
        public SearchKind IntellisenseSearchKind { get; }
        public List<TypeClass> IntellisenseOperandTypes { get; }
        public List<IIntellisenseKeyword> IntellisenseKeywords { get; }
        public List<IAutoCompletionCustomSolution> CustomSolutions { get; }
        /// <summary>
        /// No IntellisenseData constructor sets it; the IntellisenseDataExtended copy constructor
        /// carries it over.
        /// </summary>
        public ISplSwType PreferredType { get; set; }

        /// <summary>
        /// Keyword form; CustomSolutions is left null.
        /// </summary>
        public IntellisenseData(SearchKind intellisenseSearchKind, List<TypeClass> intellisenseOperandTypes, List<IIntellisenseKeyword> intellisenseKeywords)
            : this(intellisenseSearchKind, intellisenseOperandTypes, intellisenseKeywords, null)
        {
        }

        /// <summary>
        /// Custom-solution form; IntellisenseKeywords is left null.
        /// </summary>
        public IntellisenseData(SearchKind intellisenseSearchKind, List<TypeClass> intellisenseOperandTypes, List<IAutoCompletionCustomSolution> intellisenseCustomSolutions)
            : this(intellisenseSearchKind, intellisenseOperandTypes, null, intellisenseCustomSolutions)
        {
        }

        /// <summary>
        /// Lets derived classes supply keywords and custom solutions together; the lists are stored
        /// by reference, not copied.
        /// </summary>
        protected IntellisenseData(SearchKind intellisenseSearchKind, List<TypeClass> intellisenseOperandTypes, List<IIntellisenseKeyword> intellisenseKeywords, List<IAutoCompletionCustomSolution> intellisenseCustomSolutions)
        {
            IntellisenseSearchKind = intellisenseSearchKind;
            IntellisenseOperandTypes = intellisenseOperandTypes;
            IntellisenseKeywords = intellisenseKeywords;
            CustomSolutions = intellisenseCustomSolutions;
        }
    }

    /// <summary>
    /// Adds a compile unit to the intellisense data.
    /// </summary>
    public class IntellisenseDataExtended : IntellisenseData
    {
        public ICompileUnit CompileUnit { get; }

        /// <summary>
        /// Copies every value of data, PreferredType included, and shares its lists; data must not
        /// be null.
        /// </summary>
        public IntellisenseDataExtended(ICompileUnit compileUnit, IntellisenseData data)
            : this(compileUnit, data.IntellisenseSearchKind, data.IntellisenseOperandTypes, data.IntellisenseKeywords, data.CustomSolutions, data.PreferredType)
        {

        }

        public IntellisenseDataExtended(ICompileUnit compileUnit, SearchKind intellisenseSearchKind, List<TypeClass> intellisenseOperandTypes, List<IIntellisenseKeyword> intellisenseKeywords)
            : this(compileUnit, intellisenseSearchKind, intellisenseOperandTypes, intellisenseKeywords, null)
        {
        }

        public IntellisenseDataExtended(ICompileUnit compileUnit, SearchKind intellisenseSearchKind, List<TypeClass> intellisenseOperandTypes, List<IAutoCompletionCustomSolution> intellisenseCustomSolutions)
            : this(compileUnit, intellisenseSearchKind, intellisenseOperandTypes, null, intellisenseCustomSolutions)
        {
        }

        /// <summary>
        /// Leaves PreferredType null; the keyword and custom-solution public constructors both end
        /// here.
        /// </summary>
        private IntellisenseDataExtended(ICompileUnit compileUnit, SearchKind intellisenseSearchKind, List<TypeClass> intellisenseOperandTypes, List<IIntellisenseKeyword> intellisenseKeywords, List<IAutoCompletionCustomSolution> intellisenseCustomSolutions)
            : base(intellisenseSearchKind, intellisenseOperandTypes, intellisenseKeywords, intellisenseCustomSolutions)
        {
            CompileUnit = compileUnit;
        }

        /// <summary>
        /// The only path that sets PreferredType at construction; it is reached through the copy
        /// constructor.
        /// </summary>
        private IntellisenseDataExtended(ICompileUnit compileUnit, SearchKind intellisenseSearchKind, List<TypeClass> intellisenseOperandTypes, List<IIntellisenseKeyword> intellisenseKeywords, List<IAutoCompletionCustomSolution> intellisenseCustomSolutions, ISplSwType preferredType)
            : base(intellisenseSearchKind, intellisenseOperandTypes, intellisenseKeywords, intellisenseCustomSolutions)
        {
            CompileUnit = compileUnit;
            PreferredType = preferredType;
        }
    }

    public static class IntellisensePinTypeExtension
    {
        /// <summary>
        /// Wraps one TypeClass through the compatibility wrapper factory, passing 0u and
        /// pinType.ToString() as the other arguments.
        /// </summary>
        public static ISplSwType ToOperandSoftwareType(this TypeClass pinType)
        {
            return SplTypes.GetCompatibilityWrapperFactory().CreateType(pinType, 0u, pinType.ToString());
        }

        /// <summary>
        /// Returns null for null input, a new empty list for an empty list, and otherwise one
        /// ISplSwType per entry in the same order. Unlike ToOperandSoftwareType, it takes the
        /// string argument from OperandTypeUtilites.AsString. Example: two entries give a
        /// two-element list whose first item wraps the first TypeClass.
        /// </summary>
        public static List<ISplSwType> ToListOfOperandSoftwareType(this List<TypeClass> pinTypes)
        {
            List<ISplSwType> operandTypes = null;

            if (pinTypes != null)
            {
                operandTypes = new List<ISplSwType>();

                // The empty case skips Select and keeps the empty list created above.
                if (pinTypes.Count > 0)
                {
                    operandTypes = pinTypes.Select(pinType => SplTypes.GetCompatibilityWrapperFactory().CreateType(pinType, 0u, OperandTypeUtilites.AsString(pinType))).ToList();
                }
            }

            return operandTypes;
        }
    }

}
