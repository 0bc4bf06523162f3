using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    /// <summary>A DLC that creates ACFs; a clone for another working context is a new factory of the same kind.</summary>
    public abstract class AcfFactoryBase : DlcBase
    {
        protected abstract AcfFactoryBase CreateFactory();

        public override IDlc Clone(IWorkingContext workingContext)
        {
            AcfFactoryBase factory = CreateFactory();
            factory.Attach(workingContext);
            return factory;
        }
    }
}
