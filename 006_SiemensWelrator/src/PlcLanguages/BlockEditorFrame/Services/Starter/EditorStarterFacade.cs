/*
 * Opens editors and compare editors for a core object by choosing editor starters that match the
 * object's block type and programming language. The type and language are derived first. The meta
 * provider's matching starters are then ordered by descending priority, and each one becomes a
 * live IEditorStarter only when the loop reaches it, because the LINQ Select is evaluated lazily.
 * The first starter whose result carries an editor ends the search. Starters are loaded through
 * the working context's DLC manager and are either used directly or wrapped in an adapter that
 * routes work through the command processor.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    internal sealed class EditorStarterFacade : IEditorStarter
    {
        public EditorStarterFacade(IEditorStarterMetaProvider editorStarterMetaProvider, ICommandProcessor commandProcessor)
        {
            m_EditorStarterMetaProvider = editorStarterMetaProvider;
            m_CommandProcessor = commandProcessor;
        }

        public OpenEditorResult OpenEditor(OpenEditorContext context)
        {
            BlockClass blockType;
            Lang.BlockHandling.DOLExternal.ProgrammingLanguage blockLanguage;
            GetBlockTypeAndLanguage(context.CoreObject, out blockType, out blockLanguage);

            var matchingEditorStarters = GetMatchingEditorStartersSortedByPriority(
                context.WorkingContext, blockType, blockLanguage);

            // This result is kept when no starter matches. If starters exist but all of them fail,
            // the last starter's failure result is returned instead.
            OpenEditorResult result = OpenEditorResult.Failure(OpenEditorResultHint.FailureNoEditorStarter);
            foreach (var editorStarter in matchingEditorStarters)
            {
                // A starter that throws, including one whose DLC cannot be loaded, ends the loop
                // and the exception propagates, so lower-priority starters are not tried.
                result = editorStarter.OpenEditor(context);
                if (result.HasEditor)
                {
                    // At least one editor starter succeeded in opening an editor, so we can stop iterating
                    break;
                }       
            }
            return result;
        }

        public OpenCompareEditorResult OpenCompareEditor(OpenCompareEditorContext context)
        {
            BlockClass sourceBlockType;
            BlockClass targetBlockType;
            Lang.BlockHandling.DOLExternal.ProgrammingLanguage sourceBlockLanguage;
            Lang.BlockHandling.DOLExternal.ProgrammingLanguage targetBlockLanguage;
            GetBlockTypeAndLanguage(context.SourceCoreObject, out sourceBlockType, out sourceBlockLanguage);
            GetBlockTypeAndLanguage(context.TargetCoreObject, out targetBlockType, out targetBlockLanguage);

            // A compare is only attempted when both objects resolve to the same block type and
            // language. Two objects of unrecognised kinds both yield Unknown and pass these
            // checks.
            if (sourceBlockType != targetBlockType)
            {
                return OpenCompareEditorResult.Failure();
            }

            if (sourceBlockLanguage != targetBlockLanguage)
            {
                return OpenCompareEditorResult.Failure();
            }

            var result = OpenCompareEditorResult.Failure();
            // Starters are chosen and loaded with the source side's working context only.
            var matchingEditorStarters = GetMatchingEditorStartersSortedByPriority(
                context.SourceWorkingContext, sourceBlockType, sourceBlockLanguage);

            foreach (var editorStarter in matchingEditorStarters)
            {
                result = editorStarter.OpenCompareEditor(context);
                if (result.HasEditors)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Blocks, classes and methods report their own type and language. User types are always
        /// treated as Udt written in Brivobex.
        /// </summary>
        private static void GetBlockTypeAndLanguage(ICoreObject coreObject, out BlockClass blockType, out Lang.BlockHandling.DOLExternal.ProgrammingLanguage blockLanguage)
        {
            if (coreObject.IsTypeOf(DataBlockData.FullName) || coreObject.IsTypeOf(CodeBlockData.FullName) ||
                coreObject.IsTypeOf(ClassData.FullName) || coreObject.IsTypeOf(MethodData.FullName))
            {
                var blockSource = (IGeneralBlockSourceData)coreObject.GetAttributeSet(typeof(IGeneralBlockSourceData));
                blockType = blockSource.BlockType.ToBlockClass();
                blockLanguage = Lang.BlockHandling.DOLExternal.ProgrammingLanguageConversion.ToBlockHandlingLanguage(blockSource.BlockLanguage);
                return;
            }

            if (coreObject.IsTypeOf(UserTypeData.FullName))
            {
                blockType = BlockClass.Udt;
                blockLanguage = Lang.BlockHandling.DOLExternal.ProgrammingLanguage.Brivobex;
                return;
            }

            // This covers any other object type. Both callers still pass the Unknown pair on to
            // the meta provider.
            blockType = BlockClass.Unknown;
            blockLanguage = Lang.BlockHandling.DOLExternal.ProgrammingLanguage.Unknown;
        }

        private IEnumerable<IEditorStarter> GetMatchingEditorStartersSortedByPriority(IWorkingContext workingContext, BlockClass blockType, Lang.BlockHandling.DOLExternal.ProgrammingLanguage blockLanguage)
        {
            // OrderByDescending is a stable sort, so starters with equal priority keep the
            // provider's order. With priorities 5, 0, 5, the two priority-5 starters run first in
            // their given order, then the 0.
            return m_EditorStarterMetaProvider.GetMatchingEditorStarterMetas(blockType, blockLanguage)
                .OrderByDescending(editorStarterMeta => editorStarterMeta.Priority)
                .Select(editorStarterMeta => GetEditorStarterCore(workingContext, editorStarterMeta));
        }

        private IEditorStarter GetEditorStarterCore(IWorkingContext workingContext, IEditorStarterMeta editorStarterMeta)
        {
            IEditorStarter editorStarter = null;
            // The meta's behavior decides how the loaded DLC becomes a starter. EditorStarter
            // requires the DLC itself to implement IEditorStarter, while CommandTarget requires
            // ICommandTarget and wraps it together with the command processor.
            switch (editorStarterMeta.Behavior)
            {
                case EditorStarterBehavior.EditorStarter:
                {
                    var dlc = workingContext.DlcManager.Load(editorStarterMeta.ServiceId, false);
                    // A DLC that cannot be loaded is reported as an EditorStarterException naming
                    // the service id, rather than being returned as null.
                    if (dlc == null)
                    {
                        string errorMessage = string.Format("The editor starter Dlc {0} cannot be loaded.", editorStarterMeta.ServiceId);
                        throw new EditorStarterException(errorMessage);
                    }
                    // ReSharper disable once SuspiciousTypeConversion.Global
                    editorStarter = dlc as IEditorStarter;
                    if (editorStarter == null)
                    {
                        string errorMessage = string.Format("The editor starter Dlc {0} does not implement the mandatory interface {1}.", editorStarterMeta.ServiceId, typeof (IEditorStarter));
                        throw new EditorStarterException(errorMessage);
                    }  
                } 
                break;
                case EditorStarterBehavior.CommandTarget:
                {
                    var dlc = workingContext.DlcManager.Load(editorStarterMeta.ServiceId, false);
                    if (dlc == null)
                    {
                        string errorMessage = string.Format("The editor starter Dlc {0} cannot be loaded.", editorStarterMeta.ServiceId);
                        throw new EditorStarterException(errorMessage);
                    }
                    // ReSharper disable once SuspiciousTypeConversion.Global
                    var commandTarget = dlc as ICommandTarget;
                    if (commandTarget == null)
                    {
                        string errorMessage = string.Format("The editor starter Dlc {0} does not implement the mandatory interface {1}.", editorStarterMeta.ServiceId, typeof(ICommandTarget));
                        throw new EditorStarterException(errorMessage);
                    }
                    // The adapter lets a plain command target take part in the same priority loop
                    // as a native editor starter.
                    editorStarter = new CommandTargetEditorStarterAdapter(m_CommandProcessor, commandTarget);
                } 
                break;
            }
            return editorStarter;
        }

        /// <summary>
        /// Both fields are set once in the constructor without null checks. The meta provider
        /// supplies the candidate starters, and the command processor is handed to every adapter.
        /// </summary>
        private readonly IEditorStarterMetaProvider m_EditorStarterMetaProvider;
        private readonly ICommandProcessor m_CommandProcessor;
    }
}
