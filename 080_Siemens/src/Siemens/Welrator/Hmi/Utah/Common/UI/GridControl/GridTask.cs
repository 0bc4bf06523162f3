/*
 * Base for deferred grid work: it holds a non-null target grid, does nothing by default, and
 * agrees to merge with another task only when both are the same concrete type for the same grid.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;

    internal abstract class GridTask
    {
        protected IDeferredMethods grid;

        public GridTask(IDeferredMethods grid)
        {
            if (grid == null)
                throw new GridException("GridTask must be assigned not null grid.",
                    GridException.ReasonID.ArgumentError);

            this.grid = grid;
        }

        /// <exception cref="GridException">Task could not be executed.</exception>
        public virtual void ExecuteTask()
        {
        }

        public virtual bool CombineTask(GridTask task)
        {
            return GetType() == task.GetType() && grid == task.grid;
        }
    }
