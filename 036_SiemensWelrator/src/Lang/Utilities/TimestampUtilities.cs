/*
 * Works out which structure-modified timestamp to use for a block. Anything that is not a data
 * block, and any data block on a classic PLC, keeps the given time. A DB of instance-UDT or
 * global-for-UDT type takes the time from its linked master object or from its own interface time.
 * Unless the compile attributes ask for compact type info, that time is then shifted back by a
 * small tick offset that depends on the block's attributes.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.Utilities
{
    public static class TimestampUtilities
    {
        /// <summary>
        /// Tick offsets (1 tick = 100 ns) added with AddTicks; all are negative, so they move the
        /// time earlier.
        /// </summary>
        public enum StructureModifiedIDBofUDTDeltaTicks
        {
            Classic = -3,
            Volatile = -1,
            Retained = -2,
        }

        public static DateTime GetStructureModifiedFromType(IIECPLObject iecplObject, DateTime sourceStructureModified)
        {
            if (!(iecplObject is IDataBlock db))
            {
                return sourceStructureModified;
            }
            if (iecplObject.PLC.IsClassicPLC)
            {
                return sourceStructureModified;
            }
            switch (db.DatablockType.Type)
            {
                case BlockHandling.DOLExternal.DatablockType.InstanceDBUdt:
                case BlockHandling.DOLExternal.DatablockType.GlobalDB4Udt:
                    // The master's StructureModified is used only when a linked object exists and
                    // is not a TRef; otherwise the block's own InterfaceModified replaces the
                    // passed-in time.
                    ICoreObject linkedObject = iecplObject.CoreObject.GetLinkedObject(DataBlockData.GeneratedFromMaster);
                    if (linkedObject != null && !linkedObject.IsTRef)
                    {
                        sourceStructureModified = (linkedObject.GetAttributeSet<ITimestampData>()).StructureModified;
                    }
                    else
                    {
                        sourceStructureModified = (iecplObject.CoreObject.GetAttributeSet<ITimestampData>()).InterfaceModified;
                    }
                    // With compact type info, the derived time is returned without any tick
                    // offset.
                    if (iecplObject.PLC.MDD.CompileAttributes is IMDDPlusServiceCompile compileAttributes &&
                        compileAttributes.CompactTypeInfo)
                    {
                        return sourceStructureModified;
                    }
                    // Example: an instance DB with OFFLINE set gets -1 tick, without OFFLINE -2
                    // ticks; a DB without INSTANCE_DB stays at -3.
                    StructureModifiedIDBofUDTDeltaTicks deltaTicks = StructureModifiedIDBofUDTDeltaTicks.Classic;
                    if (db.GetBlockAttribute(BlockAttribute.INSTANCE_DB))
                    {
                        deltaTicks = db.GetBlockAttribute(BlockAttribute.OFFLINE)
                            ? StructureModifiedIDBofUDTDeltaTicks.Volatile
                            : StructureModifiedIDBofUDTDeltaTicks.Retained;
                    }
                    // For Retained, the result is 200 ns earlier than the derived time.
                    return sourceStructureModified.AddTicks((long) deltaTicks);
            }
            // Other data block types return the passed-in time unchanged.
            return sourceStructureModified;
        }
    }
}
