/*
 * Builds the model conversion context for a CPU from the SPL client model upgrade object passed to
 * the constructor. The context is wired from expando and object-type transformers, an object
 * collector and an object frame accessor. Each transformer getter makes a new transformer and
 * calls GetObjectCollector and GetObjectFrameAccessor again. GetObjectFrameAccessor returns a new
 * accessor on every call. The data type converter is different: it is created once and cached in a
 * field, so every transformer built by one factory instance uses the same converter.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.Lang.Upgrade.DOL;
using Siemens.Welrator.Lang.Upgrade.DOL.ModelUpgrade;
using Siemens.Welrator.Lang.Upgrade.DOL.SplClientUpgrade;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using Siemens.Welrator.Safety.Convert.SPLUpgradeIntegration;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.Factory
{
    /// <summary>
    /// Abstract base of ModelConvertTaskFactories
    /// </summary>
    abstract class BaseModelConvertTaskFactory : BaseConvertTaskFactory
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards, because the constructor rejects
        /// null.
        /// </summary>
        private ISplClientModelUpgrade m_splClientModelUpgrade;
        /// <summary>
        /// Null until the first call to GetFDataTypeConverter fills it.
        /// </summary>
        private IDataTypeConverter m_DataTypeConverter;

        /// <summary>
        /// The used SPL client model upgrade object
        /// </summary>
        protected ISplClientModelUpgrade SplClientModelUpgrade => m_splClientModelUpgrade;

        protected BaseModelConvertTaskFactory(ICoreContext coreContext, ISplClientModelUpgrade splClientModelUpgrade)
            : base(coreContext)
        {
            // Null is refused up front because every getter below dereferences the upgrade object,
            // and GetFDataTypeConverter reads its NullConvertFactory.
            if (splClientModelUpgrade == null)
            {
                throw new ArgumentNullException(nameof(splClientModelUpgrade));
            }
            m_splClientModelUpgrade = splClientModelUpgrade;
        }

        /// <inheritdoc />
        public override IConvertContext GetConvertContext(IUnspecificCpu cpu, IConvertInfo convertInfo)
        {
            ISplClientModelUpgrade upgrade = SplClientModelUpgrade;
            // The context is built only from the CPU and the factory's own parts, so this overload
            // and the one taking an upgrade log yield equivalent contexts.
            return new ModelConvertContext(cpu, upgrade, GetExpandoTransformer(),
            GetObjectTypeTransformer(), GetObjectCollector(), GetObjectFrameAccessor());
        }

        /// <inheritdoc />
        public override IConvertContext GetConvertContext(IUnspecificCpu cpu, IUpgradeLog upgradeLog)
        {
            ISplClientModelUpgrade upgrade = SplClientModelUpgrade;
            return new ModelConvertContext(cpu, upgrade, GetExpandoTransformer(),
            GetObjectTypeTransformer(), GetObjectCollector(), GetObjectFrameAccessor());
        }


        protected IExpandoLinkUpdater GetExpandoLinkUpdater()
        {
            // The link updater gets only the collector and the upgrade object, with no accessor or
            // data type converter.
            var expandoLinkUpdater = new ExpandoLinkUpdater(GetObjectCollector(), SplClientModelUpgrade);
            return expandoLinkUpdater;
        }

        protected IExpandoTransformer GetExpandoTransformer()
        {
            var expandoTransformer = new ExpandoTransformer(GetObjectCollector(), GetObjectFrameAccessor(), SplClientModelUpgrade, GetFDataTypeConverter());
            return expandoTransformer;
        }

        protected IObjectTypeTransformer GetObjectTypeTransformer()
        {
            var objectTypeTransformer = new ObjectTypeTransformer(GetObjectCollector(), GetObjectFrameAccessor(), SplClientModelUpgrade, GetFDataTypeConverter());
            return objectTypeTransformer;
        }


        /// <summary>
        /// The accessor holds no state, so each call builds a new one, as the object collector is built.
        /// </summary>
        protected IObjectFrameAccessor GetObjectFrameAccessor()
        {
            return new ObjectFrameAccessor();
        }

        /// <summary>
        /// Construct FDataTypeConverter
        /// </summary>
        /// <returns></returns>
        protected IDataTypeConverter GetFDataTypeConverter()
        {
            // The null-coalescing assignment creates the converter on the first call, wrapping the
            // default converter of the upgrade's null convert factory. Later calls return that
            // same instance.
            return m_DataTypeConverter ?? (m_DataTypeConverter = new FDataTypeConverter(SplClientModelUpgrade.NullConvertFactory.DefaultDataTypeConverter));
        }
    }
}
