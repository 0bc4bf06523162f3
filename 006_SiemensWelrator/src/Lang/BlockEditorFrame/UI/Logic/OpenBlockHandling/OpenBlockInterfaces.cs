/*
 * Declares the pluggable pieces used to open a block from an editor context: lookups for a
 * controller target, a block by name or number, a cross-reference usage, an ident and a root
 * member container, plus a parser facade, a command executor and the open-block entry points. Each
 * lookup returns a nullable result, so callers must handle finding nothing. The two static classes
 * hold string constants that fit the commandID and argument-name parameters of
 * ICommandExecutor.Execute.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    internal interface IControllerTargetLookup
    {
        ICoreObject? FindControllerTargetByName(string? name);
    }

    internal interface IBlockLookup
    {
        ICoreObject? FindBlockByName(ICoreObject? controllerTarget, BlockClass type, string? name);

        /// <summary>
        /// Same search as by name, keyed by block number instead.
        /// </summary>
        ICoreObject? FindBlockByAddress(ICoreObject? controllerTarget, BlockClass type, int number);
    }

    internal interface IUsageLookup
    {
        /// <summary>
        /// The location of the found usage comes back through location; the params array lets a
        /// caller pass zero or more access kinds.
        /// </summary>
        ICoreObject? FindUsage(ICoreObject? controllerTarget, string operand, out CrossRefLocation location, params CrossRefAccessKind[] accessKind);
    }

    public interface IParserFacade
    {
        IFeedbackContext? FeedbackContext
        {
            get; set;
        }
        IIdentManager? IdentManager
        {
            get; set;
        }

        /// <summary>
        /// Besides the bool result, it hands back a temporary ident and an error code array, both
        /// nullable.
        /// </summary>
        bool Operand(string operand, out IIdent? temporaryIdent, out int[]? errors, CrossRefLocation? xrefLoc);
    }

    internal interface IIdentLookup
    {
        IIdent? FindIdentByName(ICoreObject? block, string? identName);
    }

    internal interface IMemberContainerProvider
    {
        IMemberContainer? GetRootMemberContainer(ICoreObject? block);
    }

    internal interface ICommandExecutor
    {
        /// <summary>
        /// Elements of commandObjects and the argument collection itself may be null.
        /// </summary>
        CommandResult Execute(string commandID, object?[] commandObjects, NameObjectCollection? commandArguments);
    }

    internal interface IOpenBlock
    {
        OpenBlockResult Execute(OpenBlockArguments arguments);
    }

    internal interface IContextActions
    {
        bool SelectAndOpenBlock(OpenBlockContext context);
    }

    internal static class OpenBlockCommandIDs
    {
        public const string OpenBlockByAssignment = "IECPL.BlockLogic.OpenBlockByAssignment";

        public const string OpenBlockByCall = "IECPL.BlockLogic.OpenBlockByCall";

        public const string OpenBlockByGraphStep = "IECPL.BlockLogic.OpenBlockByGraphStep";
    }

    internal static class OpenBlockCommandArguments
    {
        public const string ControllerTarget = "ControllerTarget";

        public const string ContainingBlock = "ContainingBlock";

        public const string Operand = "Operand";

        public const string CalledBlock = "CalledBlock";

        public const string StepNumber = "StepNumber";

        public const string Pin = "Pin";

        public const string SuppressProgramStatus = "SuppressProgramStatus";
    }
}
