/*
 * Runs the convert tasks the factory returns for a phase and source version, in the factory's
 * order. Each task is given the context and version before its Run.
 */
using Siemens.Welrator.Safety.Convert.ConvertTasks.Factory;
using Siemens.Welrator.Safety.Convert.Interfaces;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks
{
    internal class TaskEngine : ITaskEngine
    {
        public TaskEngine(IConvertTaskFactory taskFactory)
        {
            m_TaskFactory = taskFactory;
        }

        public void ExecuteTasks(IConvertContext convertContext, ConvertPhase phase, ConvertFromVersion fromVersion)
        {
            foreach (var convertTask in m_TaskFactory.GetConvertTasks(phase, fromVersion))
            {
                convertTask.SetDependencies(convertContext, fromVersion);
                // No exception is caught, so a task that throws stops the remaining tasks of the
                // phase.
                convertTask.Run();
            }
        }

        private readonly IConvertTaskFactory m_TaskFactory;
    }
}
