using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities.Base
{
    /// <summary>
    /// A DLC whose clone is a new instance of its own type.
    /// </summary>
    public abstract class GenericDlcBase<T> : DlcBase
        where T : GenericDlcBase<T>, new()
    {
        public override IDlc Clone(IWorkingContext workingContext)
        {
            return new T();
        }
    }
}
