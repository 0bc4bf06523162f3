using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    /// <summary>
    /// An ACF of one configuration object: it keeps the object's ACF manager from <see cref="InitAcf"/> on and
    /// lets it go in <see cref="PrepareRemove(IAcfManager)"/>.
    /// </summary>
    public abstract class AcfBase : IAcf
    {
        public virtual string Name => (System.Attribute.GetCustomAttribute(GetType(), typeof(AcfAttribute), false) as AcfAttribute)?.Name ?? GetType().Name;

        protected AcfBase()
        {
        }

        /// <summary>An ACF created by the ACF manager from the DLC's metadata.</summary>
        protected AcfBase(IAcfInfo acfInfo)
        {
            AcfInfo = acfInfo;
        }

        /// <summary>The ACF's metadata; null where it was created without.</summary>
        protected IAcfInfo AcfInfo { get; }

        protected IAcfManager AcfManager { get; private set; }

        /// <summary>The object this ACF belongs to.</summary>
        protected IConfigObject ConfigObject => AcfManager?.ConfigObject;

        public virtual void InitAcf(IAcfManager mgr)
        {
            AcfManager = mgr;
        }

        /// <summary>Whether the ACF keeps an object's manager (from InitAcf until PrepareRemove).</summary>
        public virtual bool IsValid => AcfManager != null;

        public virtual void PostInitAcf(IAcfManager mgr, OperationalModes operationalMode)
        {
        }

        public virtual void PrepareRemove(IAcfManager mgr)
        {
            PrepareRemove();
            AcfManager = null;
        }

        /// <summary>Called by <see cref="PrepareRemove(IAcfManager)"/>; the manager is released afterwards.</summary>
        public virtual void PrepareRemove()
        {
        }
    }
}
