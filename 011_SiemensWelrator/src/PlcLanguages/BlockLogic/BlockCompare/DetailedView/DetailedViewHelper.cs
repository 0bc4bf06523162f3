/*
 * Decides whether a core object's block and its target support a requested set of Features flags,
 * and turns property adapter values into strings. AreFeaturesSupported resolves the block's IECPL
 * object and the PLC target info, then runs the block-level checks: ProDiag assigned FB,
 * namespace, tag table runtime and multi-core. It then passes the remaining flags to a check
 * against the target's internal feature set. Each check runs only when its flag is requested and
 * returns false at the first unsupported one.
 */
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using ProDiagAssignedFbFlag = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare.DetailedView
{
    internal static class DetailedViewHelper
    {
        /// <summary>
        /// All requested flags must pass. For example, ProDiagAssignedFb | Namespace with a null
        /// IECPL object fails at the ProDiag check, because the data block cast yields null.
        /// </summary>
        internal static bool AreFeaturesSupported(ICoreObject coreObject, Features features)
        {
            if (features == Features.None)
            {
                return true;
            }

            var iecplObject = coreObject.GetIECPLObject();

            // The PLC comes from the IECPL object as a target info provider. When that object or
            // its PLC is null, the core object's own target info is used.
            VELVOTROInfo plc = ((ITargetInfoProvider)iecplObject)?.PLC;
            if (plc == null)
            {
                plc = coreObject.GetTargetInfo();
            }            

            // Passing false here means an instance DB counts only if it has an assigned
            // supervision FB or a typed source object.
            if (features.HasFlag(Features.ProDiagAssignedFb) && !IsProDiagAssignedFbSupported(iecplObject as Siemens.Welrator.PlcLanguages.BlockLogic.IDataBlock, false))
            {
                return false;
            }

            if (features.HasFlag(Features.Namespace))
            {
                if (iecplObject == null)
                {
                    return false;
                }
            }

            if (features.HasFlag(Features.TagTableRuntime))
            {
                if (plc.IsClassicPLC)
                {
                    return false;
                }
            }

            if (features.HasFlag(Features.MultiCore))
            {
                if (!IsMultiCoreSupported(iecplObject))
                {
                    return false;
                }
            }

            // Only the flags handled by the internal feature set and unit support remain to be
            // checked here.
            return CheckFeaturesSupportedByInternalFeatureSet(plc, features, iecplObject);
        }

        internal static bool IsMultiCoreSupported(IIECPLObject block)
        {
            return new Siemens.Welrator.Lang.Blocks.DOLInternal.MultiCore().IsSupported(block);
        }

        internal static bool IsProDiagAssignedFbSupported(Siemens.Welrator.PlcLanguages.BlockLogic.IDataBlock dataBlock, bool allowIdbWithoutSourceBlock)
        {
            // A data block on a target with ProDiag available is required; otherwise the result is
            // false before the type is examined.
            if (dataBlock == null || !Siemens.Welrator.Lang.ProDiagSv.DOLInternal.ProDiagFeatureSetProvider.IsProDiagAvailableOnTarget(((ITargetInfoProvider)dataBlock).PLC))
            {
                return false;
            }

            Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL.IOperandContainer assignedSupervisionFb;
            // Only InstanceDB and InstanceRoot data blocks are looked up; any other type returns
            // false.
            switch (dataBlock.DatablockType.Type)
            {
                case ProDiagAssignedFbFlag.InstanceDB:
                    var blockContainer = dataBlock.GetBlockInstSupervisionContainer();
                    assignedSupervisionFb = blockContainer?.AssignedSupervisionFb;
                    break;
                case ProDiagAssignedFbFlag.InstanceRoot:
                    var udtContainer = dataBlock.GetUdtInstSupervisionContainer();
                    // For an instance root, only the first aggregated UDT supervision root is
                    // consulted; if there is none, the result is null.
                    assignedSupervisionFb = udtContainer?.AggregatedUdtInstSupervisionRoots.FirstOrDefault()?.AssignedSupervisionFb;
                    break;
                default:
                    return false;
            }

            // True if any of these holds: an assigned supervision FB exists, the source object has
            // a type, or the block is an IDB and the caller allows that without a source block.
            return assignedSupervisionFb != null || dataBlock.SourceObject?.SwType != null || (dataBlock.IsIDB && allowIdbWithoutSourceBlock);
        }

        private static bool CheckFeaturesSupportedByInternalFeatureSet(VELVOTROInfo plc, Features features, IIECPLObject iecplObject = null)
        {
            IInternalFeatureSet internalFeatureSet = plc.GetFeatureSet<IInternalFeatureSet>();

            // When any flag in the CheckedWithInternalFeatureSet mask is requested but the target
            // has no internal feature set, the result is false.
            bool checkedWithInternalFeatureSet = (features & Features.CheckedWithInternalFeatureSet) != Features.None;
            if (checkedWithInternalFeatureSet && internalFeatureSet == null)
            {
                return false;
            }

            // Because of &&, each feature-set query runs only when its flag is requested.
            bool featureStatement = features.HasFlag(Features.BumplessDownload) && !internalFeatureSet.IsBumplessDownloadSupported(iecplObject, false);
            if (featureStatement)
            {
                return false;
            }

            featureStatement = features.HasFlag(Features.LowLatency) && !internalFeatureSet.IsLowLatencySupported();
            if (featureStatement)
            {
                return false;
            }

            featureStatement = features.HasFlag(Features.Simulation) && !internalFeatureSet.IsSimulationSupported();
            if (featureStatement)
            {
                return false;
            }

            featureStatement = features.HasFlag(Features.DbAccessibleFromOpcua) && !internalFeatureSet.IsLanguageFeatureSupported(LanguageFeature.OpcuaViaDB);
            if (featureStatement)
            {
                return false;
            }

            featureStatement = features.HasFlag(Features.DbAccessibleFromWebserver) && !internalFeatureSet.IsLanguageFeatureSupported(LanguageFeature.WebserverForDB);
            if (featureStatement)
            {
                return false;
            }

            // UnitSupport depends on whether the controller target supports program units, not on
            // the internal feature set.
            featureStatement = features.HasFlag(Features.UnitSupport) && !Siemens.Automation.DomainServices.ProgUnit.UnitUtilities.SupportsProgramUnits(plc.ControllerTarget);
            if (featureStatement)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Use the type converter of the adapter to get the property value as string
        /// </summary>
        /// <param name="propertyAdapter">The property adapter.</param>
        /// <returns>object value</returns>
        internal static string GetPropertyAdapterValueAsString(IPropertyAdapter propertyAdapter)
        {
            // A null adapter or a null value yields null. Otherwise the adapter's type converter
            // formats the value, with ToString used when there is no converter.
            var value = propertyAdapter?.PropertyValue;
            if (value == null)
            {
                return null;
            }

            var converter = propertyAdapter?.TypeConverter;
            if (converter != null)
            {
                return converter.ConvertToString(value);
            }

            return value.ToString();
        }
    }
}
