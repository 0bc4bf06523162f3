/*
 * Holds what is needed to open a pair of editors for comparison, namely a source and a target core
 * object, each with its own working context, on top of the arguments and trigger checked by the
 * base class. The shorter constructors chain into the full one, filling in an empty argument
 * collection and then a default trigger built from the source object. OpenCompareEditorResult
 * reports the outcome: either both editors with the Success hint, or neither editor with a failure
 * hint. Its bool conversion lets callers test success directly.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    /// <summary>
    /// Defines necessary arguments to open an editor which is in compare mode.
    /// </summary>
    public sealed class OpenCompareEditorContext : OpenEditorContextBase
    {
        /// <summary>
        /// The base constructor runs first, so a null argument collection or trigger throws before
        /// the four objects are checked; after that, the source is checked before the target.
        /// </summary>
        public OpenCompareEditorContext(
            ICoreObject sourceCoreObject,
            IWorkingContext sourceWorkingContext,
            ICoreObject targetCoreObject,
            IWorkingContext targetWorkingContext,
            NameObjectCollection arguments,
            IEditorTrigger trigger)
            : base( arguments, trigger )
        {
            SourceCoreObject = sourceCoreObject ?? throw new ArgumentNullException( nameof( sourceCoreObject ) );
            SourceWorkingContext = sourceWorkingContext ?? throw new ArgumentNullException( nameof( sourceWorkingContext ) );

            TargetCoreObject = targetCoreObject ?? throw new ArgumentNullException( nameof( targetCoreObject ) );
            TargetWorkingContext = targetWorkingContext ?? throw new ArgumentNullException( nameof( targetWorkingContext ) );
        }

        /// <summary>
        /// Builds a default trigger for the source object with the command name
        /// Application.EditObject; this trigger is created before the full constructor checks
        /// sourceCoreObject for null.
        /// </summary>
        public OpenCompareEditorContext(
            ICoreObject sourceCoreObject,
            IWorkingContext sourceWorkingContext,
            ICoreObject targetCoreObject,
            IWorkingContext targetWorkingContext,
            NameObjectCollection arguments )
            : this( sourceCoreObject, sourceWorkingContext, targetCoreObject, targetWorkingContext, arguments, new CommandEditorTrigger( sourceCoreObject, "Application.EditObject" ) )
        {
        }

        /// <summary>
        /// Starts with an empty argument collection and then uses the default trigger of the
        /// constructor above.
        /// </summary>
        public OpenCompareEditorContext(
            ICoreObject sourceCoreObject,
            IWorkingContext sourceWorkingContext,
            ICoreObject targetCoreObject,
            IWorkingContext targetWorkingContext )
            : this( sourceCoreObject, sourceWorkingContext, targetCoreObject, targetWorkingContext, new NameObjectCollection() )
        {
        }

        public ICoreObject SourceCoreObject { get; }

        public IWorkingContext SourceWorkingContext { get; }

        public ICoreObject TargetCoreObject { get; }

        public IWorkingContext TargetWorkingContext { get; }
    }

    public class OpenCompareEditorResult
    {
        private readonly Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.IEditor m_SourceEditor;
        private readonly Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.IEditor m_TargetEditor;
        private readonly OpenEditorResultHint m_Hint;

        /// <summary>
        /// Private, so results are only made through Success or Failure, which set both editors or
        /// leave both null.
        /// </summary>
        private OpenCompareEditorResult(
            Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.IEditor sourceEditor,
            Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.IEditor targetEditor,
            OpenEditorResultHint hint
            )
        {
            m_SourceEditor = sourceEditor;
            m_TargetEditor = targetEditor;
            this.m_Hint = hint;
        }

        /// <summary>
        /// True only when both editors are present, which Success enforces and Failure never sets.
        /// </summary>
        public bool HasEditors => m_SourceEditor != null && m_TargetEditor != null;

        public OpenEditorResultHint Hint => m_Hint;

        public Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.IEditor SourceEditor => m_SourceEditor;

        public Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.IEditor TargetEditor => m_TargetEditor;

        public static OpenCompareEditorResult Success(
            Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.IEditor sourceEditor,
            Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.IEditor targetEditor)
        {
            if (sourceEditor == null)
                throw new System.ArgumentNullException( nameof( sourceEditor ) );

            if( targetEditor == null )
                throw new System.ArgumentNullException( nameof( targetEditor ) );

            return new OpenCompareEditorResult( sourceEditor, targetEditor, OpenEditorResultHint.Success );
        }

        /// <summary>
        /// The hint is stored as given; converting to bool ignores it and looks only at the
        /// editors.
        /// </summary>
        public static OpenCompareEditorResult Failure( OpenEditorResultHint hint )
        {
            return new OpenCompareEditorResult( null, null, hint );
        }

        public static OpenCompareEditorResult Failure()
        {
            return new OpenCompareEditorResult( null, null, OpenEditorResultHint.FailureUnspecific );
        }

        /// <summary>
        /// Lets callers write if (result); a null reference converts to false instead of throwing.
        /// </summary>
        public static implicit operator bool( OpenCompareEditorResult result )
        {
            return result != null && result.HasEditors;
        }
    }
}
