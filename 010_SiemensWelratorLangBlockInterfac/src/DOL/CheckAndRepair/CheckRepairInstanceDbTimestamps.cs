/*
 * Finds instance DBs whose structure timestamp disagrees with their own root part but matches
 * their source block, and repairs them by raising the PLC's next build level. Check returns true
 * for every case that needs no action and false only for this one mismatch. Repair sets the build
 * level to GenerateInstanceDbAndRebuild, so a later Check returns true at the build-level guard.
 */
using System;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair
{
    internal class CheckRepairInstanceDbTimestamps
    {
        public ICheckRepairInstanceDbTimestampsServiceProvider ServiceProvider { get; }

        public CheckRepairInstanceDbTimestamps(ICheckRepairInstanceDbTimestampsServiceProvider serviceProvider)
        {
            ServiceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
        }

        /// <summary>
        /// True means consistent or not checkable; only the final return gives false.
        /// </summary>
        public bool Check(IDeclaration instanceDeclaration)
        {
            if (instanceDeclaration == null)
            {
                throw new ArgumentNullException(nameof(instanceDeclaration));
            }

            if (instanceDeclaration.IsInstanceDB == false)
            {
                return true;
            }

            VELVOTROInfo plcInfo = instanceDeclaration.PLC;
            // Master copies are never reported, which matches Repair refusing to run on them.
            if (plcInfo.Environment == Blocks.DOLExternal.TargetEnvironment.Master)
            {
                return true;
            }

            NextBuildLevel nextBuildLevel = ServiceProvider.GetNextBuildLevel(plcInfo);
            // Once a level at or above GenerateInstanceDbAndRebuild is pending, the instance DB
            // will be regenerated anyway.
            if (nextBuildLevel >= NextBuildLevel.GenerateInstanceDbAndRebuild)
            {
                return true;
            }

            IInterfaceVersionData instanceData = instanceDeclaration.RootPart?.VersionData;
            if (instanceData == null)
            {
                return true;
            }

            IDeclaration sourceDeclaration = ServiceProvider.GetSourceDeclaration(instanceDeclaration);
            if (sourceDeclaration == null)
            {
                return true;
            }

            // Only DBs of type get the tick tolerance in the timestamp comparison.
            bool isDBOfFBTypeSource = instanceDeclaration.BlockTypeFamily == BlockInterface.DOLInternal.Block.BlockTypeFamily.DBOfType;

            IIECPLTimeStamps instanceTimestamps = instanceDeclaration.BlockTimestamps;
            // If the block timestamp matches its own root version data, the DB is consistent.
            if (StructureModifiedTimestampEquals(instanceTimestamps.StructureModified, instanceData.StructureModified, isDBOfFBTypeSource))
            {
                return true;
            }

            IIECPLTimeStamps sourceTimestamps = sourceDeclaration.BlockTimestamps;
            // A block timestamp that also differs from the source is not this case and is left
            // alone.
            if (StructureModifiedTimestampEquals(instanceTimestamps.StructureModified, sourceTimestamps.StructureModified, isDBOfFBTypeSource) == false)
            {
                return true;
            }
            
            return false;
        }

        public void Repair(IDeclaration declaration)
        {
            if (declaration == null)
            {
                throw new ArgumentNullException(nameof(declaration));
            }

            // Throws InvalidOperationException for master copies instead of changing them.
            VELVOTROInfo plcInfo = declaration.PLC;
            if (plcInfo.Environment == Blocks.DOLExternal.TargetEnvironment.Master)
            {
                throw new InvalidOperationException("can not repair InstanceDB timestamps inside master copies");
            }

            ServiceProvider.SetNextBuildLevel(plcInfo, NextBuildLevel.GenerateInstanceDbAndRebuild);
        }

        /// <summary>
        /// Exact equality always passes; for DBs of type the instance may also be up to 3 ticks
        /// earlier than the source.
        /// </summary>
        private bool StructureModifiedTimestampEquals(DateTime instanceStructureModified, DateTime sourceStructureModified, bool dbOfType)
        {
            if (instanceStructureModified == sourceStructureModified)
            {
                return true;
            }

            if (dbOfType)
            {
                // as a result of a known bug in an old DB version the TIA offline import (FS 399217) sets slightly different StructureModified
                // timestamps for FB and DB of type
                const long toleranceInTicks = 3;
                long dtTicks = instanceStructureModified.Ticks - sourceStructureModified.Ticks;
                // Example: instance 100 ticks and source 102 give -2, which is equal; source 98
                // gives +2 and source 104 gives -4, both not equal.
                if ((dtTicks >= -toleranceInTicks) && (dtTicks < 0))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
