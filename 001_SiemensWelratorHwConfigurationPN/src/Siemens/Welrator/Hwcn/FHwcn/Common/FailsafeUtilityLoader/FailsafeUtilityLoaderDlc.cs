using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.FHwcn.Utilities;

namespace Siemens.Welrator.Hwcn.FHwcn.Common.FailsafeUtilityLoader
{
    /// <summary>
    /// The DLC that hands the failsafe parts the hardware configuration's failsafe utilities (what a device item is,
    /// the way to its controller and modules, the filters of navigation results), over the configuration objects.
    /// </summary>
    public sealed class FailsafeUtilityLoaderDlc : IDlc, IFailsafeUtilityLoaderDlc
    {
        private IWorkingContext m_WorkingContext;

        public IFUtilizer Utilizer { get; } = new FUtilizer();

        public string ClassName => GetType().FullName;

        public IWorkingContext WorkingContext => m_WorkingContext;

        public PreDetachResults CanUnload => PreDetachResults.OK;

        public bool Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
            return true;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        public void Detach()
        {
            m_WorkingContext = null;
        }

        public IDlc Clone(IWorkingContext workingContext)
        {
            var clone = new FailsafeUtilityLoaderDlc();
            clone.Attach(workingContext);
            return clone;
        }
    }
}
