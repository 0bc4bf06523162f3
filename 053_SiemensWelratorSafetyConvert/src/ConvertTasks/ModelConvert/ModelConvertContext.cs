/*
 * Bundles the services the model conversion tasks need. The SPL client model upgrade supplies the
 * upgrade log, which is passed with the CPU to the base context. The context also carries the
 * expando transformer, the object type transformer, the object collector and the object frame
 * accessor.
 */
using Siemens.Welrator.Lang.Upgrade.DOL.SplClientUpgrade;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert
{
    class ModelConvertContext : MainConvertContext
    {
        public ISplClientModelUpgrade SplClientModelUpgrade { get; }

        public IExpandoTransformer ExpandoTransformer { get; }

        public IObjectTypeTransformer ObjectTypeTransformer { get; }

        public IObjectCollector ObjectCollector { get; }

        public IObjectFrameAccessor ObjectFrameAccessor { get; }

        /// <summary>
        /// Each of the five service parameters is required, and each null check throws
        /// ArgumentNullException with that parameter's name. The properties are get-only, so they
        /// keep the values set here for the context's lifetime.
        /// </summary>
        public ModelConvertContext(IUnspecificCpu cpu,
            ISplClientModelUpgrade splClientModelUpgrade,
            IExpandoTransformer expandoTransformer,
            IObjectTypeTransformer objectTypeTransformer,
            IObjectCollector objectCollector,
            IObjectFrameAccessor objectFrameAccessor)
            : base(cpu, splClientModelUpgrade.UpgradeLog)
        {
            if (splClientModelUpgrade == null)
            {
                throw new System.ArgumentNullException("splClientModelUpgrade");
            }

            if (expandoTransformer == null)
            {
                throw new System.ArgumentNullException("expandoTransformer");
            }

            if (objectTypeTransformer == null)
            {
                throw new System.ArgumentNullException("objectTypeTransformer");
            }

            if (objectCollector == null)
            {
                throw new System.ArgumentNullException("objectCollector");
            }

            if (objectFrameAccessor == null)
            {
                throw new System.ArgumentNullException("objectFrameAccessor");
            }

            // Assignment happens only after every check has passed, so a constructed context never
            // holds a null service.
            this.SplClientModelUpgrade = splClientModelUpgrade;
            this.ExpandoTransformer = expandoTransformer;
            this.ObjectTypeTransformer = objectTypeTransformer;
            this.ObjectCollector = objectCollector;
            this.ObjectFrameAccessor = objectFrameAccessor;
        }
    }
}
