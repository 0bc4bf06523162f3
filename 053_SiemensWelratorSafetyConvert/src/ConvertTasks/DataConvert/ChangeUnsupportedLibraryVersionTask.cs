/*
 * For plus-type F-CPUs, Run hands the context CPU to the library display version service so that
 * it configures the CPU's supported library versions; any other CPU is left unchanged and the task
 * does nothing else.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using FOM = Siemens.Welrator.Safety.Interface.FOM;


namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
    internal class ChangeUnsupportedLibraryVersionTask : BaseConvertTask<MainConvertContext>
    {
        private readonly ILibraryDisplayVersionSerivce m_LibraryDisplayVersionSerivce;

        public ChangeUnsupportedLibraryVersionTask(ILibraryDisplayVersionSerivce libraryDisplayVersionSerivce)
        {
            if (libraryDisplayVersionSerivce == null) throw new ArgumentNullException("libraryDisplayVersionSerivce");

            m_LibraryDisplayVersionSerivce = libraryDisplayVersionSerivce;
        }

        public override void Run()
        {
            if (Context.IsFCpu && Context.FCpu.TypeInformation.IsPlus)
            {
                // The whole CPU is passed, and the service decides which libraries are affected.
                m_LibraryDisplayVersionSerivce.ConfigureSupportedVersions(Context.FCpu);
            }
        }
    }
}
