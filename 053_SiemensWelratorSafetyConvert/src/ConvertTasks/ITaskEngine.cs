/*
 * Runs the convert tasks for one phase and one source version against a context.
 */
using Siemens.Welrator.Safety.Convert.Interfaces;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks
{
    internal interface ITaskEngine
    {
        void ExecuteTasks(IConvertContext convertContext, ConvertPhase phase, ConvertFromVersion fromVersion);
    }
}
