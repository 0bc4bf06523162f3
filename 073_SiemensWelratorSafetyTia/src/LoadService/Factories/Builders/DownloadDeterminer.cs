/*
 * Decides whether a load on a plus PLC downloads software units, and whether any of those units is
 * the safety host. Both public checks only look at units when the offline target is a plus PLC,
 * and both run CheckIfSwUnitDownloadMeetsCondition with their own predicate. That method first
 * tests units taken from the load command, either its "DependentUnits" argument or the selected
 * unit objects. When a plus download description exists, those units are filtered by their
 * download action. If the predicate fails, it is retried on a second set: either the F-CPU's units
 * or the units that contain the selected folders. The injected failsafe object factory turns core
 * objects into unit and folder views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.Model.ProgUnit;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.SwUnit;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;
using ICpuSwUnit = global::Siemens.Welrator.Safety.Tia.FOM.Supplements.Common.Utils.Tia_Ambient.ICpuSwUnit;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
    internal class DownloadDeterminer : IDownloadDeterminer
    {
        /// <summary>
        /// Turns raw core objects into ISwUnit, ICpuSwUnit and IFolder views for every check below.
        /// </summary>
        public IFailsafeObjectFactory FailsafeObjectFactory { get; }

        public DownloadDeterminer(IFailsafeObjectFactory failsafeObjectFactory)
        {
            // The null guard makes a missing factory fail at construction rather than during a
            // later download check.
            FailsafeObjectFactory = failsafeObjectFactory ??
                                    throw new ArgumentNullException(nameof(failsafeObjectFactory));
        }

        /// <summary>
        /// Returns true only on a plus PLC where the first or the second unit set contains a unit
        /// flagged as safety host. A non-plus PLC returns false without looking at any unit.
        /// </summary>
        public bool IsSafetySwUnitDownload(ILoadServiceData loadServiceData)
        {
            if (IsPlusPlc(loadServiceData))
            {
                return CheckIfSwUnitDownloadMeetsCondition(loadServiceData,
                    units => units.Any(u => u.IsSafetyHost == true));
            }

            return false;
        }

        /// <summary>
        /// The first set must be non-empty and hold no safety host. If it fails, the second set
        /// alone decides. For example, an empty first set plus selected folders whose units are not
        /// the safety host gives true.
        /// </summary>
        public bool IsSwUnitDownload(ILoadServiceData loadServiceData)
        {
            if (IsPlusPlc(loadServiceData))
            {
                return CheckIfSwUnitDownloadMeetsCondition(loadServiceData,
                    units => units.Count() > 0 && !units.Any(u => u.IsSafetyHost == true));
            }
            
            return false;
        }

        private bool CheckIfSwUnitDownloadMeetsCondition(ILoadServiceData loadServiceData,
            Func<IEnumerable<ISwUnit>, bool> swUnitMeetsCondition)
        {
            // The Select is lazy, so the factory runs again each time the predicate enumerates. In
            // IsSwUnitDownload, Count and Any each enumerate the sequence once.
            var swUnit = GetSwUnitObjectsToDownload(loadServiceData)
                .Select(o =>
                {
                    // Controller target data objects are wrapped as ICpuSwUnit and returned
                    // through ISwUnit. Every other object is wrapped directly as ISwUnit.
                    if (!o.IsTypeOf(typeof(S7ControllerTargetData)))
                    {
                        return FailsafeObjectFactory.Create<ISwUnit>(o);
                    }
                    
                    ISwUnit cpuSwUnit = FailsafeObjectFactory.Create<ICpuSwUnit>(o);
                    return cpuSwUnit;
                });
            if (swUnitMeetsCondition(swUnit))
            {
                return true;
            }

            var folderObjectsToDownload = GetFolderObjectsToDownload(loadServiceData);
            // When a failsafe program folder is selected and an F-CPU exists, the second set is
            // every F-CPU unit except the one hosting system library blocks. The selected folders'
            // own units are not used in that case.
            if (folderObjectsToDownload.Any(f => f.IsOfType(FailsafeProgramFolderType.FProgram)) &&
                loadServiceData.LoadServiceOfflineTargetData.HasFCpu)
            {
                swUnit = loadServiceData.LoadServiceOfflineTargetData.FCpu.GetAllSoftwareUnits()
                    .Where(u => !u.IsSystemLibraryBlocksHost);
            }
            else
            {
                // Each selected folder maps to its containing unit, and folders without one are
                // dropped. Several folders in the same unit add that unit several times.
                swUnit = folderObjectsToDownload
                    .Select(f =>
                    {
                        TryGetContainingUnit(f, out var unit);
                        return unit;
                    })
                    .Where(u => u != null);
            }

            return swUnitMeetsCondition(swUnit);
        }

        private IEnumerable<ICoreObject> GetSwUnitObjectsToDownload(ILoadServiceData loadServiceData)
        {
            // Without a plus download description, every compile candidate counts. With one, only
            // the candidates whose download item passes GetSwUnitObjects4Download are kept.
            var downloadDescription = loadServiceData.FailsafeLoadDescription.PlusDownloadDescription;
            return downloadDescription == null
                ? GetSwUnitObjects4CompileBeforeDownload(loadServiceData)
                : GetSwUnitObjects4Download(downloadDescription,
                    GetSwUnitObjects4CompileBeforeDownload(loadServiceData));
        }

        private IEnumerable<ICoreObject> GetSwUnitObjects4CompileBeforeDownload(ILoadServiceData loadServiceData)
        {
            // A "DependentUnits" argument that is an object sequence takes precedence, and only
            // its core objects are kept. If the argument is missing or not such a sequence, the
            // selected command objects of unit data type are used.
            return
                ((loadServiceData.LoadCommand.Arguments["DependentUnits"] as IEnumerable<object>)?.OfType<ICoreObject>()
                 ?? GetSelectedCoreObjects(loadServiceData).Where(o => o.IsTypeOf(typeof(UnitData))));
        }

        private IEnumerable<ICoreObject> GetSwUnitObjects4Download(IPlusDownloadDescription downloadDescription,
            IEnumerable<ICoreObject> swUnitsToCompile)
        {
            IList<ICoreObject> swUnitsToDownload = new List<ICoreObject>();
            foreach (var swUnitToCompile in swUnitsToCompile)
            {
                // The item is looked up by a UnitID built from the unit's name, so matching
                // depends on that name.
                var downloadItem = downloadDescription
                    .GetItem(new UnitID(swUnitToCompile.GetName()));

                // A unit is kept only if the description has an item for it and the item's action
                // is not NoAction, Selected or CompileOnly.
                if (downloadItem != null && downloadItem.Action != PlusDownloadAction.NoAction &&
                    downloadItem.Action != PlusDownloadAction.Selected &&
                    downloadItem.Action != PlusDownloadAction.CompileOnly)
                {
                    swUnitsToDownload.Add(swUnitToCompile);
                }
            }

            return swUnitsToDownload;
        }

        private IEnumerable<ICoreObject> GetSelectedCoreObjects(ILoadServiceData loadServiceData)
        {
            // A null command object list gives an empty array, so the callers never enumerate
            // null.
            return loadServiceData.LoadCommand.CommandObjects
                ?.Cast<object>().OfType<ICoreObject>() ?? new ICoreObject[0];
        }

        /// <summary>
        /// Keeps only the selected objects that the factory can wrap as IFolder.
        /// </summary>
        private IEnumerable<IFolder> GetFolderObjectsToDownload(ILoadServiceData loadServiceData)
        {
            // Like GetSelectedCoreObjects, a null command object list gives an empty sequence.
            return (loadServiceData
                .LoadCommand.CommandObjects?.Cast<object>().OfType<ICoreObject>() ?? new ICoreObject[0])
                .Select(co => FailsafeObjectFactory.TryCreate<IFolder>(co, out var folder) ? folder : null)
                .Where(f => f != null);
        }

        private bool TryGetContainingUnit(IFolder f, out ISwUnit swUnit)
        {
            swUnit = null;
            // A folder that reports no containing unit leaves swUnit null, and the method returns
            // false.
            if (f.HasContainingSwUnit)
            {
                swUnit = f.ContainingSwUnit;
            }

            return swUnit != null;
        }

        private bool IsPlusPlc(ILoadServiceData loadServiceData)
        {
            return IecplUtilitiesWrapper.GetInstance().IsPlusPLC(loadServiceData.LoadConnection.OfflineTarget);
        }
    }
}
