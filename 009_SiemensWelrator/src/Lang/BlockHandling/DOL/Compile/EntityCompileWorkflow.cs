/*
 * Supplies the compile settings and navigation objects for the entity build. EntityCompileWorkflow
 * turns a pair of foreground/background flags into one of four preset instances that report those
 * flags back, so no new workflow object is built per request. GenericLocationNavigator keeps a
 * command id, an optional target, arguments and a display text. On Goto it asks the view's working
 * context for a command processor, builds the command from those values and runs it.
 */
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler;
using Siemens.Automation.CommonServices;
using Basics = Siemens.Automation.Basics;
using CommonServices = Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile
{
    /// <summary>
    /// TIA implementation of entity compile workflow.
    /// </summary>
    internal class EntityCompileWorkflow : IEntityCompileWorkflow
    {
        /// <summary>
        /// Creates the entity compile workflow.
        /// </summary>
        /// <param name="executeForegroundCompile">if set to <c>true</c> [should execute foreground compile].</param>
        /// <param name="executeBackgroundCompile">if set to <c>true</c> [should execute background compile].</param>
        /// <returns></returns>
        public static IEntityCompileWorkflow Create(bool executeForegroundCompile, bool executeBackgroundCompile)
        {
            // Each flag pair maps to exactly one preset: for example (true, false) returns
            // ForegroundCompileOnly, while (false, false) falls through all three checks to
            // NoCompile.
            if (executeForegroundCompile && !executeBackgroundCompile)
            {
                return ForegroundCompileOnly;
            }
            if (!executeForegroundCompile && executeBackgroundCompile)
            {
                return BackgroundCompileOnly;
            }
            if (executeForegroundCompile && executeBackgroundCompile)
            {
                return ForegroundAndBackgroundCompile;
            }

            return NoCompile;
        }

        /// <summary>
        /// Set once in the private constructor and only read by the two getters, so a shared preset
        /// never changes its answer.
        /// </summary>
        private readonly bool m_ShouldExecuteForegroundCompile;
        private readonly bool m_ShouldExecuteBackgroundCompile;

        /// <summary>
        /// The four presets cover every combination of the two flags and are what Create hands out;
        /// the private constructor stops code outside this class from building further instances.
        /// </summary>
        internal static IEntityCompileWorkflow ForegroundCompileOnly = new EntityCompileWorkflow(true, false);
        internal static IEntityCompileWorkflow BackgroundCompileOnly = new EntityCompileWorkflow(false, true);
        internal static IEntityCompileWorkflow ForegroundAndBackgroundCompile = new EntityCompileWorkflow(true, true);
        internal static IEntityCompileWorkflow NoCompile = new EntityCompileWorkflow(false, false);

        private EntityCompileWorkflow(bool shouldExecuteForegroundCompile, bool shouldExecuteBackgroundCompile)
        {
            m_ShouldExecuteForegroundCompile = shouldExecuteForegroundCompile;
            m_ShouldExecuteBackgroundCompile = shouldExecuteBackgroundCompile;
        }

        public bool ShouldExecuteForegroundCompile()
        {
            return m_ShouldExecuteForegroundCompile;
        }

        public bool ShouldExecuteBackgroundCompile()
        {
            return m_ShouldExecuteBackgroundCompile;
        }
    }

    /// <summary>
    /// Location navigator that executes a command on a target to go to a location.
    /// </summary>
    internal class GenericLocationNavigator : ILocationNavigator, System.IComparable
    {
        protected object CommandTarget { get; }
        protected string CommandId { get; }
        protected Basics.NameObjectCollection CommandArgs { get; }
        protected Basics.MultiLanguageString LocationText { get; }


        public GenericLocationNavigator(string commandId, object commandTarget = null,
            Basics.MultiLanguageString locationText = null,
            Basics.NameObjectCollection commandArgs = null)
        {
            // An empty id is rejected the same as null, both with ArgumentNullException; every
            // other constructor argument may be null.
            if (string.IsNullOrEmpty(commandId))
                throw new System.ArgumentNullException(nameof(commandId));

            CommandTarget = commandTarget;
            CommandId = commandId;
            CommandArgs = commandArgs;
            LocationText = locationText;
        }

        /// <summary>
        /// A null target also counts as available, because the type pattern does not match null.
        /// </summary>
        bool ILocationNavigator.CanGoto(Siemens.Automation.Basics.IWorkingContext viewWorkingContext)
        {
            // targets are always available if they are not core objects
            return !(CommandTarget is Siemens.Automation.ObjectFrame.ICoreObject coreObject) || !coreObject.IsDeleted;
        }

        /// <summary>
        /// The explicit interface member forwards to the protected virtual Goto, so derived
        /// navigators can replace the navigation while callers still go through ILocationNavigator.
        /// </summary>
        void ILocationNavigator.Goto(Siemens.Automation.Basics.IWorkingContext viewWorkingContext, IMessageCell info)
        {
            Goto(viewWorkingContext, info);
        }

        /// <summary>
        /// Handlers are neither stored nor raised, so subscribing has no effect.
        /// </summary>
        public event System.EventHandler Changed
        {
            add { }
            remove { }
        }

        Basics.MultiLanguageString ILocationNavigator.LocationText => LocationText;

        protected virtual void Goto(Basics.IWorkingContext viewWorkingContext, IMessageCell info)
        {
            // The command processor is looked up from the given working context on every call
            // rather than cached; the command is then built by the overridable CreateGotoCommand
            // and executed.
            Automation.CommonServices.ICommandProcessor commandProcessor = Welrator.PlcLanguages.Utilities.Toolbox.Extensions.WorkingContextExtensionFacade.Instance.GetCommonService<Automation.CommonServices.ICommandProcessor>(viewWorkingContext);
            CommonServices.ICommand cmd = CreateGotoCommand(commandProcessor);
            commandProcessor.Execute(cmd);
        }

        protected virtual CommonServices.ICommand CreateGotoCommand(CommonServices.ICommandProcessor cmdProcessor)
        {
            // The target is always wrapped in a one-element array, so a null target arrives as an
            // array holding null rather than as an empty target list.
            return cmdProcessor.CreateCommand(CommandId, new[] { CommandTarget }, CommandArgs);
        }

        int System.IComparable.CompareTo(object obj)
        {
            // We need default sorting logic for our TabCells, since we don't know what exactly is provided as location object in the TabCells.
            // Therefore we just return 0, so that the default behavior of List.Sort() will be used. 
            return 0;
        }
    }
}
