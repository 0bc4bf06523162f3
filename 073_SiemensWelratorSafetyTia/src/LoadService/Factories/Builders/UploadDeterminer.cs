/*
 * Classifies a load service request by the objects it targets and by its load type. Each upload
 * check reads the "CommandObjects" argument and answers true as soon as one object passes a
 * type-specific test. The load type checks compare the load type text of the failsafe load data.
 * Folder and unit checks go through the failsafe object factory, which is required at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.ProgUnit;
using Siemens.Welrator.Safety.Interface.FOM;
using SafetyObjectFactory = Siemens.Welrator.Safety.Interface.FailsafeObjectFactory;
using DeviceData = Siemens.Automation.DomainModel.DeviceData;
using DeviceItemData = Siemens.Automation.DomainModel.DeviceItemData;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
    internal class UploadDeterminer : IUploadDeterminer
    {
        public IFailsafeObjectFactory FailsafeObjectFactory { get; }

        public UploadDeterminer(IFailsafeObjectFactory failsafeObjectFactory)
        {
            FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));
        }

        public bool IsStationUpload(ILoadServiceData loadServiceData)
        {
            // Any controller, device, device item or card reader slot among the command objects
            // makes this a station upload.
            var validTypes = new[]
                             {
                                 typeof(ControllerTargetData),
                                 typeof(DeviceData),
                                 typeof(DeviceItemData),
                                 typeof(CardReaderSlotData)
                             };

            return IsAnyCommandObjectValid(
                loadServiceData,
                coreObject =>
                {
                    return CheckIsTypeOfAny(validTypes, coreObject);
                });
        }

        public bool IsSingleBlockUpload(ILoadServiceData loadServiceData)
        {
            // Code blocks, data blocks and user types count directly. A folder counts too, unless
            // it holds controller tags or program units.
            var validTypes = new[]
                             {
                                 typeof(CodeBlockData),
                                 typeof(DataBlockData),
                                 typeof(UserTypeData)
                             };

            return IsAnyCommandObjectValid(
                loadServiceData,
                coreObject =>
                {
                    return CheckIsTypeOfAny(validTypes, coreObject) ||
                           CheckIsUploadableBlockFolder(coreObject);
                });
        }

        public bool IsFailsafeLoadType(ILoadServiceData loadServiceData)
        {
            // Only the exact text matches, compared case by case, so "failsafeobjects" would not
            // count.
            return loadServiceData.FLoadData.LoadData.LoadType.Equals("FAILSAFEOBJECTS");
        }

        public bool IsPlusBlocksLoadType(ILoadServiceData loadServiceData)
        {
            return loadServiceData.FLoadData.LoadData.LoadType.Equals("PLUSBLOCK");
        }

        public bool IsSafetyUnitUpload(ILoadServiceData loadServiceData)
        {
            var validTypes = new[]
                             {
                                 typeof(UnitData)
                             };

            return IsAnyCommandObjectValid(
                loadServiceData,
                coreObject =>
                {
                    // A unit counts only when it is a safety host. A program units folder counts
                    // on its own when its CPU runs failsafe in a units environment.
                    return (CheckIsTypeOfAny(validTypes, coreObject) &&
                           CheckIsUploadableSafetyUnit(coreObject)) ||
                           CheckIsUploadableProgramUnitsFolder(coreObject);
                });
        }

        private bool IsAnyCommandObjectValid(ILoadServiceData loadServiceData, Func<ICoreObject, bool> isValidObject)
        {
            // If the argument is not an IList<ICoreObject>, no object is checked and the result is
            // false; an empty list also gives false.
            if (loadServiceData.LoadCommand.Arguments["CommandObjects"] is IList<ICoreObject> list)
            {
                foreach (ICoreObject coreObject in list)
                {
                    if (isValidObject(coreObject))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private static bool CheckIsTypeOfAny(IEnumerable<Type> validTypes, ICoreObject coreObject)
        {
            // The result is true when the object type's IsTypeOf accepts any of the listed types;
            // an empty type list gives false.
            return validTypes.Any(coreObject.GetObjectType().IsTypeOf);
        }

        private bool CheckIsUploadableBlockFolder(ICoreObject coreObject)
        {
            if (!FailsafeObjectFactory.TryCreate(coreObject, out IFolder fFolder))
            {
                return false;
            }

            string subType = fFolder.SubType;
            // Prefix matching is ordinal, so subtypes that merely begin with these names are
            // excluded as well, such as "ProgramUnitsFolder" followed by more text. Any other
            // failsafe folder is uploadable.
            if (subType.StartsWith("ControllerTagsFolder", StringComparison.Ordinal))
            {
                return false;
            }

            if (subType.StartsWith("ProgramUnitsFolder", StringComparison.Ordinal))
            {
                return false;
            }

            return true;
        }

        private bool CheckIsUploadableProgramUnitsFolder(ICoreObject coreObject)
        {
            // The && chain checks the folder conversion first, so the type and CPU are read only
            // for objects that convert to failsafe folders.
            return FailsafeObjectFactory.TryCreate(coreObject, out IFolder fFolder) &&
                   fFolder.IsOfType(FailsafeProgramFolderType.ProgramUnitsFolder) &&
                   fFolder.Cpu.CpuInformation.IsFailsafeInUnitsEnvironment;
        }

        private  bool CheckIsUploadableSafetyUnit(ICoreObject coreObject)
        {
            // Objects that do not convert to a software unit fail here before IsSafetyHost is
            // read.
            return FailsafeObjectFactory.TryCreate(coreObject, out Siemens.Welrator.Safety.Interface.SwUnit.ISwUnit swUnit) &&
                   swUnit.IsSafetyHost;
        }
    }
}
