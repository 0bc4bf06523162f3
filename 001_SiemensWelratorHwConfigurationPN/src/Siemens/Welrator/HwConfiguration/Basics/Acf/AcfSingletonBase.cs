using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    /// <summary>
    /// An ACF of which one instance serves all objects of a working context: each call gets the manager of
    /// the object it is for; it keeps only the working context.
    /// </summary>
    public abstract class AcfSingletonBase : IAcf
    {
        protected AcfSingletonBase()
        {
        }

        /// <summary>An ACF created by the ACF manager from the DLC's metadata.</summary>
        protected AcfSingletonBase(IAcfInfo acfInfo)
        {
            AcfInfo = acfInfo;
        }

        /// <summary>The ACF's metadata; null where it was created without.</summary>
        protected IAcfInfo AcfInfo { get; }

        protected IWorkingContext WorkingContext { get; private set; }

        public virtual void InitAcf(IAcfManager mgr)
        {
            if (WorkingContext == null)
            {
                WorkingContext = mgr.HwcnBasicsFacade.WorkingContext;
            }
        }

        public virtual void PostInitAcf(IAcfManager mgr, OperationalModes operationalMode)
        {
        }

        public virtual void PrepareRemove(IAcfManager mgr)
        {
            PrepareRemove();
        }

        /// <summary>Called by <see cref="PrepareRemove(IAcfManager)"/>.</summary>
        public virtual void PrepareRemove()
        {
        }
    }
}
