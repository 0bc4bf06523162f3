/*
 * Marks the context's F-CPU as programme-updated through its transient property container
 * interface.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
    internal class SetTransientPropertiesTask : BaseConvertTask<MainConvertContext>
    {
        public override void Run()
        {
            (Context.FCpu as ITransientPropertyInformationContainer).SetProgrammeUpdatedState();
        }
    }
}
