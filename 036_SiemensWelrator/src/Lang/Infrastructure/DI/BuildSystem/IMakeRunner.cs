namespace Siemens.Welrator.Lang.Infrastructure.DI.BuildSystem
{
    /// <summary>
    /// Runs the make of one software target, as the build system's runner factory configures it for a compile.
    /// </summary>
    public interface IMakeRunner
    {
        /// <summary>
        /// Runs the make tasks over the entities changed since the last make (all entities on a rebuild); true when
        /// no task reports an erroneous node.
        /// </summary>
        bool Make(bool rebuild);

        /// <summary>
        /// Runs only the tasks that do not depend on the compile scope over the changed entities; the make model
        /// stays as it is.
        /// </summary>
        bool PropagateMakeLevel();

        /// <summary>
        /// Takes the current state of all entities into the make model, without running a task.
        /// </summary>
        bool UpdateMakeModel();
    }
}
