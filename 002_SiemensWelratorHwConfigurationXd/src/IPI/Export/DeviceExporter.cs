/*
 * Exports one device, given as a browsable source item, into the IPI project held by an export
 * context, and reports beforehand whether that export can work. DoExport skips items already in
 * the context's object map, creates an IPI target whose type is read from the device's
 * configuration object, hands the attribute copying to HardwareModulesExporter, and then records
 * the source-to-target mapping. CanExport makes the same already-exported and core-object checks,
 * then leaves the real check to a HardwareModulesExporter built without a target.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.IPI.BL;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Facade;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Factories;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export
{
    internal class DeviceExporter : IExportValidation
    {
        private IIpiExportContext m_ExportContext;
        private IBrowsable m_SourceItem;

        public DeviceExporter(IIpiExportContext exportContext, IBrowsable sourceItem)
        {
            m_ExportContext = exportContext;
            m_SourceItem = sourceItem;
        }

        internal bool DoExport()
        {
            // An item already in the object map counts as success, so exporting the same device
            // twice creates no second target.
            if (IsExported(m_SourceItem))
            {
                return true;
            }

            // Sources that are not core objects cannot be exported; failure is reported by
            // returning false, not by throwing.
            ICoreObject device = m_SourceItem as ICoreObject;
            if (device == null)
            {
                return false;
            }

            IConfigBase cpuConfigObject = IpiUtilities.GetConfigObject(device);

            // An empty type arises when no config object was found, or when "IPITargetType" is
            // readable but empty; a missing attribute yields the IPITargetData type name instead.
            string ipiTargetType = GetIpiTargetType(cpuConfigObject);
            if (string.IsNullOrEmpty(ipiTargetType))
            {
                return false;
            }
            IConfigObject hwTarget = IpiUtilities.GetConfigObject(IpiUtilities.CreateIpiTarget(m_ExportContext.IpiProject, ipiTargetType));
            HardwareModulesExporter exporter = new HardwareModulesExporter(cpuConfigObject, hwTarget, new IpiUtilityFacade(), new ExportHardwareModuleFactory());
            exporter.ExportModuleAttributesInTarget();

            // The mapping is registered last, so if attribute export throws, the item stays
            // unmapped and IsExported keeps returning false for it.
            m_ExportContext.ObjectMap.RegisterMapping(m_SourceItem, hwTarget.CoreObject);

            return true;
        }

        bool IExportValidation.CanExport(out MultilingualText errorMessage)
        {
            errorMessage = (MultilingualText)string.Empty;

            if (IsExported(m_SourceItem))
            {
                return true;
            }

            ICoreObject device = m_SourceItem as ICoreObject;
            if (device == null)
            {
                return false;
            }

            // A null target is enough here because the module exporter's CanExport only builds a
            // CpuHandler from the source.
            HardwareModulesExporter exporter = new HardwareModulesExporter(IpiUtilities.GetConfigObject(device), null, new IpiUtilityFacade(), new ExportHardwareModuleFactory());
            return ((IExportValidation)exporter).CanExport(out errorMessage);
        }

        private bool IsExported(IBrowsable exportObject)
        {
            ICoreObject ipiObject;
            return m_ExportContext.ObjectMap.TryGetIpiObject(exportObject, out ipiObject);
        }

        private string GetIpiTargetType(IConfigBase configObject)
        {
            if (configObject == null)
            {
                return string.Empty;
            }

            // If reading "IPITargetType" fails, the full type name of IPITargetData is used as the
            // target type.
            AttributeAccessCode accessCode = new AttributeAccessCode();
            string ipiTargetType = configObject.AttributeAccess.GetAnyAttribute<string>("IPITargetType", accessCode, string.Empty);
            if (!accessCode.IsOkay)
            {
                return typeof(IPITargetData).ToString();
            }

            return ipiTargetType;

        }
    }
}
