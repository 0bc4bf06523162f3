/*
 * Manages structure entries and, when one is pasted or moved into a structure, places it after the
 * current last entry of the target. CopyHmiObject determines the copy scenario, and for paste and
 * move cases computes the next StructIndex and the byte and bit offset that follow the last entry.
 * It writes these into initData before the base manager performs the copy. After the copy it maps
 * the new entry's data type to the target structure's PLC through AdjustDataType, lets moved
 * entries adjust to the previous offset, and for PLC-changed scenarios takes over the source
 * entry's length.
 */
using System;
using System.Collections;
using System.IO;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils;
using Siemens.Welrator.Hmi.Utah.Common.PropertyServices;
using Siemens.Welrator.Hmi.Utah.Common.TypeConverters;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using System.Collections.Specialized;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// Provides an instance of IHmiStructureEntryManager.
	/// </summary>
	[UtahManager]
	[UtahLocal]
	public class StructureEntryManager : HmiObjectManager, IHmiStructureEntryManagerInternal
	{
		/// <summary>
		/// Standard constructor.
		/// </summary>
		public StructureEntryManager() : base(TypeResolver.StructureEntry) { }

        /// <summary>
        /// Copies a structure entry
        /// </summary>
        /// <param name="source"></param>
        /// <param name="parent"></param>
        /// <param name="name"></param>
        /// <param name="options"></param>
        /// <param name="initData"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public override Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObject CopyHmiObject(Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObject source, Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectHandle parent, string name, Siemens.Welrator.Hmi.Utah.Common.Base.CopyOptions options, IDictionary initData, Guid id, ICopier copier)
        {
            // Stays Unknown when the source is null or not a structure entry, so no scenario is
            // computed and initData is passed to the base copy unchanged.
            CopyScenarios copyScenario = CopyScenarios.Unknown;
            if (source != null && TypeResolver.IsStructureEntry(source.HmiType))
            {
                // fix offset and bitoffset for new entry

                // init-values are used as output-parameter --> adjust init data in this topology:
                bool adjustIndex = false;
                bool adjustOffset = false;

                // These zeros are used when the target structure has no entries yet, so the first
                // pasted entry gets index 0 at offset 0, bit 0.
                int index = 0;
                int offset = 0;
                int bitoffset = 0;

                // Only the three scenarios below adjust initData; every other scenario goes
                // straight to the base copy.
                copyScenario = GetCopyScenario(source, copier);
                switch (copyScenario)
                {
                    case CopyScenarios.CopyAndPaste:
                    case CopyScenarios.Move:
                    case CopyScenarios.Move_PLCChanged:
                        adjustIndex = true;
                        adjustOffset = true;

                        IHmiStructure parentStructure = parent.GetHmiBaseObject(Context) as IHmiStructure;
                        // If the parent handle does not resolve to a structure, the switch is left
                        // without touching initData, and the base copy runs with the caller's
                        // values.
                        if (parentStructure == null)
                        {
                            break;
                        }
                        // When the structure already holds HmiStructure.MaxNrOfEntries or more, an
                        // error is reported and null is returned without copying; a null
                        // StructureEntries makes the comparison false, so the copy goes on.
                        if (((IHmiStructureInternal)parentStructure).StructureEntries?.Count >= HmiStructure.MaxNrOfEntries)
                        {
                            ErrorService.AddMessage(
                                this,
                                OutputChannels.Details,
                                0,
                                MessageLevels.Error,
                                new MultiLanguageString("ExceedMaxCountOfStructureEntries_EntryAdd", typeof(HmiStructure), HmiStructure.MaxNrOfEntries),
                                "");
                            return null;
                        }

                        IHmiStructureEntry clipBoardEntry = source.BaseHmiObject as IHmiStructureEntry;

                        // check, whether the initData provide indexes:
                        if (initData != null)
                        {
                            // Values supplied by the caller take precedence: an index in initData
                            // switches off the index computation, and the offsets are only kept
                            // when both the byte and the bit offset are given.
                            if (initData.Contains("StructIndex"))
                            {
                                // set back the flag for adjusting index, because index is provided
                                adjustIndex = false;
                            }

                            if (initData.Contains("StructOffset") && initData.Contains("StructBitOffset"))
                            {
                                // set back the flag for adjusting offsets, because offsets are provided
                                adjustOffset = false;
                            }
                        }

                        // The clipboard structure entry could have been removed from its structure in the meantime, so check if 
                        // a structure entry with the same index exists in the target structure. If there is none, treat it like 
                        // a copy and paste (CopyAndPaste).
                        if (adjustIndex && clipBoardEntry != null && clipBoardEntry.StructIndex != -1)
                        {
                            // A clipboard index of -1 skips this check. When no entry with the
                            // clipboard's index exists under the target parent, no index is
                            // computed or written.
                            MemberSelector sel = ParentSelector.Create(parent);
                            sel.AddFilter(new StructIndexFilter(clipBoardEntry.StructIndex, CompareOperator.Equal));
                            if (GetObjectCount(sel) == 0)
                            {
                                adjustIndex = false;
                            }
                        }

                        // select structure entries of the same parent structure to get the (currently )last entry
                        MemberSelector selector2 = ParentSelector.Create(parent, "StructIndex DESC");
                        // Sorted by StructIndex descending and limited to one object, so the
                        // loaded entry is the one with the highest index.
                        IList structureEntries = DAHelper.LoadObjects(this, selector2, 1);
                        if (structureEntries != null && structureEntries.Count > 0)
                        {
                            IHmiStructureEntry structureEntry = structureEntries[0] as IHmiStructureEntry;
                            if (structureEntry != null)
                            {
                                // Example: if the highest index is 4, the new entry gets 5.
                                if (adjustIndex)
                                {
                                    // Copy N times - create consecutive indexes
                                    index = structureEntry.StructIndex + 1;                                    
                                }

                                if (adjustOffset)
                                {
                                    // Copy N times - create consecutive indexes
                                    offset = structureEntry.StructOffset;
                                    // The new position starts at the last entry's own position and
                                    // is moved past that entry's size below; if no data type info
                                    // is found, it stays there.
                                    bitoffset = structureEntry.StructBitOffset;

                                    // 1. step: size of the type of the last structure entry detemines the start point:
                                    int length = structureEntry.Length;
                                    IServiceProvider serviceProvider = ((IHmiTagPropsBase)structureEntry).DataType.GetHmiObject(Context) as IServiceProvider;
                                    if (serviceProvider != null)
                                    {
                                        IDataTypeInfoService typeInfo = serviceProvider.GetService(typeof(IDataTypeInfoService)) as IDataTypeInfoService;
                                        if (typeInfo != null)
                                        {
                                            // String, wide string and date arrays add the type's
                                            // AdditionalLength to the element length.
                                            switch ((InternalDataTypes)typeInfo.InternalDataType)
                                            {
                                                case InternalDataTypes.arrayOfString:
                                                case InternalDataTypes.arrayOfWString:
                                                case InternalDataTypes.arrayOfDate:
                                                    length += typeInfo.AdditionalLength;
                                                    break;
                                            }
                                            // Byte-sized types advance the offset by length times
                                            // ArrayCount, and a pending bit offset rounds up to
                                            // the next byte. Example: offset 10, length 2,
                                            // ArrayCount 3 gives offset 16, bit 0.
                                            if (length > 0)
                                            {
                                                offset += length * structureEntry.ArrayCount;
                                                if (bitoffset > 0)
                                                {
                                                    ++offset;
                                                    bitoffset = 0;
                                                }
                                            }
                                            else if (typeInfo is IDataTypeBitInfoService)
                                            {
                                                // Zero-length bit types advance the bit offset
                                                // instead and carry whole bytes into the offset.
                                                // Example: offset 4, bit 5, BitCount 1, ArrayCount 4
                                                // gives bit 9, then offset 5 and bit 1.
                                                bitoffset += ((IDataTypeBitInfoService)typeInfo).BitCount * structureEntry.ArrayCount;
                                                if (bitoffset >= 8)
                                                {
                                                    int bytecount = bitoffset / 8;
                                                    offset += bytecount;
                                                    bitoffset %= 8;
                                                }
                                            }
                                        }
                                    }

                                    // if there is an entry, which was copied before, update the offset, too
                                    if (clipBoardEntry != null && clipBoardEntry.Length > 0 && bitoffset > 0)
                                    {
                                        // When the copied entry has a byte length, a leftover bit
                                        // offset is rounded up to a full byte: offset 5, bit 1
                                        // becomes offset 6, bit 0.
                                        ++offset;
                                        bitoffset = 0;
                                    }

                                    // fix little endian byte allignment
                                    if (length > 1)
                                    {
                                        // When the last entry's length is more than one byte, the
                                        // offset is rounded up to an even value: 7 becomes 8, and
                                        // 16 stays 16.
                                        offset += offset % 2;
                                    }
                                }
                            }
                        }

                        if (initData == null)
                        {
                            // Created here so the computed values can reach the base copy even
                            // when the caller passed no init data.
                            initData = new ListDictionary();
                        }

                        // Only values still flagged for adjustment are written.
                        if (adjustIndex)
                        {
                            initData["structIndex"] = index;
                        }
                        if (adjustOffset)
                        {
                            initData["structOffset"] = offset;
                            initData["structBitOffset"] = bitoffset;
                        }
                        break;
                }
            }

            // Actual copy
            IHmiObject target = base.CopyHmiObject(source, parent, name, options, initData, id, copier);

            // Update the data types of the new structure entry only in these copy cases.
            if (copyScenario == CopyScenarios.CopyAndPaste || copyScenario == CopyScenarios.Move)
            {
                // Move_PLCChanged is not part of this condition, so only paste and plain move
                // remap the data type.
                if (target != null && TypeResolver.IsStructureEntry(target.HmiType))
                {
                    IHmiStructureEntry newStructureEntry = target.BaseHmiObject as IHmiStructureEntry;
                    // Maps the data type to the PLC of the structure the entry now belongs to.
                    newStructureEntry.DataType = AdjustDataType(newStructureEntry);

                    // special referencing for move with target display action: field name, offset
                    if (copyScenario == CopyScenarios.Move)
                    {
                        // Only a move additionally calls AdjustOnPrevOffset on the new entry.
                        newStructureEntry.AdjustOnPrevOffset();
                    }
                }
            }

            // Bit test: runs for every scenario whose value includes all bits of PlcChanged, not
            // only for PlcChanged itself.
            if ((int)CopyScenarios.PlcChanged == ((int)copyScenario & (int)CopyScenarios.PlcChanged))
            {
                if (target != null && TypeResolver.IsStructureEntry(target.HmiType))
                {
                    IHmiStructureEntry newStructureEntry = target.BaseHmiObject as IHmiStructureEntry;
                    IHmiStructureEntry sourceStructureEntry = source.BaseHmiObject as IHmiStructureEntry;

                    if (newStructureEntry != null && sourceStructureEntry != null)
                    {
                        // take over the length of the source entry
                        newStructureEntry.Length = sourceStructureEntry.Length;
                    }
                }
            }

            // Null when the target structure was already full.
            return target;
        }

        /// <summary>
        /// Determines the data type of the structure entry on the PLC of its parent structure.
        /// </summary>
        /// <param name="hmiStructureEntry">structure entry.</param>
		public HmiObjectHandle AdjustDataType(
			IHmiStructureEntry hmiStructureEntry)
		{
			// Empty is returned only for a null entry; otherwise the result starts as the entry's
			// current data type.
			HmiObjectHandle dataTypeHandle = HmiObjectHandle.Empty;
			if (hmiStructureEntry != null)
			{
				// The internal PLC id is used when the parent is not a structure or its Plc is
				// empty.
				string plc = DataTypeConstants.InternalAsId;
				dataTypeHandle = hmiStructureEntry.DataType;
				IHmiObject parentStructure = hmiStructureEntry.Parent.GetHmiObject(this.Context);
				if (parentStructure != null && TypeResolver.IsStructure(parentStructure.HmiType))
				{
					IHmiStructure parentHmiStructure = parentStructure.BaseHmiObject as IHmiStructure;
					if (parentHmiStructure != null && parentHmiStructure.Plc != string.Empty)
					{
						plc = parentHmiStructure.Plc;
					}
				}
                // Without a manager host or data type manager, the entry's current data type is
                // returned unchanged.
                if (this.ManagerHost != null)
                {
                    IHmiDataTypeManager hmiDataTypeManager = this.ManagerHost[TypeResolver.DataType] as IHmiDataTypeManager;
                    if (hmiDataTypeManager != null)
                    {
                        // The data type manager resolves the matching data type on the chosen PLC.
                        dataTypeHandle = hmiDataTypeManager.GetDataTypeOnDifferentPlc(hmiStructureEntry.DataType, plc);
                    }
                }
			}
			return dataTypeHandle;
		}
	}
}
