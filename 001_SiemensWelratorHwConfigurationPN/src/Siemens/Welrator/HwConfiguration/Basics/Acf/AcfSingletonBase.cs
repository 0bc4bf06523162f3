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

        /// <summary>The name the ACF is known by: the one its <see cref="AcfAttribute"/> gives (its type's name without one).</summary>
        protected string Name
        {
            get
            {
                var attribute = (AcfAttribute)System.Attribute.GetCustomAttribute(GetType(), typeof(AcfAttribute), false);
                return attribute?.Name ?? GetType().Name;
            }
        }

        protected IWorkingContext WorkingContext { get; private set; }

        /// <summary>
        /// The basics facade of the objects the ACF serves (that of the first manager it was attached to). Typed as the
        /// facade class, so that the class's static members stay reachable under the same name.
        /// </summary>
        protected HwcnBasicsFacade HwcnBasicsFacade { get; private set; }

        public virtual void InitAcf(IAcfManager mgr)
        {
            if (WorkingContext == null)
            {
                WorkingContext = mgr.HwcnBasicsFacade.WorkingContext;
            }
            if (HwcnBasicsFacade == null)
            {
                HwcnBasicsFacade = mgr.HwcnBasicsFacade as HwcnBasicsFacade;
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
