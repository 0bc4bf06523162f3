using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    /// <summary>
    /// An ACF of one configuration object: it keeps the object's ACF manager from <see cref="InitAcf"/> on and
    /// lets it go in <see cref="PrepareRemove(IAcfManager)"/>.
    /// </summary>
    public abstract class AcfBase : IAcf
    {
        protected IAcfManager AcfManager { get; private set; }

        /// <summary>The object this ACF belongs to.</summary>
        protected IConfigObject ConfigObject => AcfManager?.ConfigObject;

        public virtual void InitAcf(IAcfManager mgr)
        {
            AcfManager = mgr;
        }

        public virtual void PostInitAcf(IAcfManager mgr, OperationalModes operationalMode)
        {
        }

        public virtual void PrepareRemove(IAcfManager mgr)
        {
            PrepareRemove();
        }

        /// <summary>Called by <see cref="PrepareRemove(IAcfManager)"/>; the manager is released afterwards.</summary>
        public virtual void PrepareRemove()
        {
            AcfManager = null;
        }
    }
}
