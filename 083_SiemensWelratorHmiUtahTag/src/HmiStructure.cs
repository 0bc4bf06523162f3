/*
 * Models a user-defined structure data type whose ordered entries are child objects, loaded
 * through a structure-entry manager and cached in a dynamic collection sorted by StructIndex. The
 * byte size is computed on demand from the last entry's offset and size, after an offset alignment
 * is derived from the PLC name or from per-entry calculators. Child create, change and delete
 * notices drop the cached collection and leaf count, recompute sizes, and push new lengths and
 * change notices to structure entries in other structures that use this one as their type.
 * Changing Plc re-adjusts each entry's data type, and validation, copy, StructIndex repair and
 * nesting-depth checks all work from the same entry collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Serialization;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.EssentialGroup;
using Siemens.Welrator.Hmi.Utah.Communication;
using Siemens.Welrator.Hmi.Utah.ProjectInterfaces;
using Siemens.Welrator.Hmi.Utah.Modules.ScreenModules;
using Siemens.Welrator.Hmi.Utah.ProjectServices;
using Siemens.Welrator.Hmi.Utah.Modules.ScreenItems;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// Keeps Comment, Plc and three flags as its own persisted state (see Properties). The
    /// PLC-system and function-block flags make every property read-only and select a different
    /// icon.
    /// </summary>
    [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Localize.LocalizableTypeConverter, Common.Localize")]
    [NoReplaceAttribute()]
    public class HmiStructure : HmiDataTypeBase, IHmiStructure, IHmiStructureInternal, IQueryBeforeDelete, ISupportUndo
    {
        private string comment;
        /// <summary>
        /// PLC identifier. When it is null or empty, AsId reports the internal id, and DoPlcChanged
        /// passes that same id to the entries.
        /// </summary>
        private string plc;
        [NoCompare, UtahIgnore]
        private IHmiObjectCollection structureEntries;
        [NoCompare, UtahIgnore]
        private IHmiObjectManagerDataAccess structureEntryManager;
        [NoCompare, UtahIgnore]
        private Communication.VelvoTroService plcService;

        private bool isPLCSysDefined;
        private bool isFunctionBlockDefined;

        [NoCompare, UtahIgnore]
        private int offsetAlignment;

        private bool isSymbolicAccess;

        [NoCompare, UtahIgnore]
        private int entryCount = -1;
        #region internals
        [Browsable(false), NotScan]
        private VelvoTroService PlcService
        {
            get
            {
                if (null == plcService && null != Context)
                {
                    plcService = Context.GetService(typeof(VelvoTroService)) as VelvoTroService;
                }
                return plcService;
            }
        }

        [Browsable(false), NotScan]
        private IHmiObjectManagerDataAccess StructureEntryManager
        {
            get
            {
                if (null == structureEntryManager && null != ManagerHost)
                {
                    structureEntryManager = ManagerHost[TypeResolver.StructureEntry] as IHmiObjectManagerDataAccess;
                }
                return structureEntryManager;
            }
        }
        #endregion
        public HmiStructure()
        {
            comment = string.Empty;
            asId = plc;
            typeClass = DataTypeClass.Structure;
            internalDataType = (int)InternalDataTypes.Structure;
        }

        /// <summary>
        /// Gets the maximum number of elements of a structure; an element copied into a full structure
        /// is refused. (No part of this tree gives the number: it is this tree's own.)
        /// </summary>
        public static int MaxNrOfEntries
        {
            get
            {
                return 1000;
            }
        }

        [NotScan, Browsable(false)]
        public override System.Drawing.Icon Icon
        {
            get
            {
                return GetIcon("InstanceIcon_For_HmiStructure");
            }
        }
        #region fix & copy Properties

        public override bool FixReferences(ICopier copier, CopyTypes copyType, IHmiObject source)
        {
            bool result = base.FixReferences(copier, copyType, source);
            // Skipped when the base fix fails, which leaves the entries untouched.
            if (result)
            {
                // this will adjust the data type lengths and PLC
                DoPlcChanged(this.Plc);
            }
            return result;
        }

        protected override HmiObjectHandle[] FilterForwardReferencesForCompare(HmiObjectHandle[] handleList, IContext context)
        {
            // Each handle is resolved to its object so the handles can be ordered by their
            // objects' own comparison. A handle that does not resolve to an HmiObject gives a null
            // key.
            IHmiObject[] objects = new HmiObject[handleList.Length];
            for (int i = 0; i < handleList.Length; ++i)
            {
                objects[i] = handleList[i].GetHmiBaseObject(context) as HmiObject;
            }

            // Sorts the keys and reorders handleList in step with them, in place, so the returned
            // array is the caller's own array, now sorted. Null keys sort first under the default
            // comparer, and non-comparable objects make the sort throw InvalidOperationException.
            Array.Sort<IHmiObject, HmiObjectHandle>(objects, handleList);

            return handleList;
        }

        public override void CopyProperties(IHmiObject source, IDictionary initData, ICopier copier)
        {
            // Applies only when a structure is copied into a project whose target is S7P and the
            // copy scenario includes comparing objects in the project.
            if (source is HmiStructure
                && null != Context
                && ProjectTargets.S7P == Context.ProjectTarget
                && (GetCopyScenario(source, copier) & CopyScenarios.CompareObjectsInProject) != CopyScenarios.None)
            {
                // A source PLC that this project does not allow is replaced by an empty Plc
                // through the init data, which base.CopyProperties then applies. An empty Plc
                // passes IsPlcAllowed.
                if (!IsPlcAllowed(((HmiStructure)source).plc))
                {
                    if (null == initData)
                    {
                        // Created here when the caller passed no init data, so the Plc override
                        // has somewhere to go.
                        initData = new Hashtable(1);
                    }
                    initData["Plc"] = string.Empty;
                }
            }
            base.CopyProperties(source, initData, copier);
        }

        public override bool CompareObject(ICopier copier, IHmiObject source, CopyModes copyMode)
        {
            bool result = false;

            if (copier.CopyType == CopyTypes.FileSystem && CopyModes.LegacyBinary == copyMode)
            {
                // ignore Plc in import/export for structs
                // for S7 300/400/1500 Plc means nothing
                // changing Plc for structs during import is only attempted if import to S7P project
                // thus ignoring differences during export/export leads to less and easier merge conflict resolution
                result = base.CompareObject(copier, source, CopyModes.DeltaExportImport);
            }
            else
            {
                result = base.CompareObject(copier, source, copyMode);
            }
            return result;
        }
        #endregion Fix / CopyProperties

        #region IHmiStructure

        [Browsable(false)]
        public override InstanceIconUsages InstanceIconUsage { get { return InstanceIconUsages.None; } }

        /// <summary>
        /// Name of the type
        /// </summary>
        [NotScan]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // Raises the change with the previous name. Unlike Comment and Plc there is no
                // equality check, so assigning the same name still raises the event.
                string oldName = base.Name;
                base.Name = value;
                OnObjectChanged("Name", oldName);
            }
        }

        /// <summary>
        /// Comment
        /// </summary>
        [Category("Comment"), Description("Comment"), Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.UIHmiTextEditor, Startup", typeof(System.Drawing.Design.UITypeEditor))]
        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                // A null current comment always takes the update path. Otherwise an equal value is
                // a no-op and raises nothing.
                if ((comment == null) || (!comment.Equals(value)))
                {
                    PrepareModification();
                    string oldValue = comment;
                    comment = value;
                    OnObjectChanged("Comment", oldValue);
                }
            }
        }

        /// <summary>
        /// PLC name
        /// </summary>
        [Category("General"),
        Description("Plc"),
        DefaultValue("WELRATOR S7 300/400 MPI"),
        TypeConverter("Siemens.Welrator.Hmi.Utah.Communication.PlcIdTypeConverter, Communication.Interfaces"),
        Editor("Siemens.Welrator.Hmi.Utah.Communication.UIStructureDriverEditor, Communication.ConnectionSnapIn", typeof(System.Drawing.Design.UITypeEditor))]
        public string Plc
        {
            get
            {
                return plc;
            }
            set
            {
                // A null current plc always counts as a change. So does a null new value compared
                // against a non-null plc.
                if ((plc == null) || (!plc.Equals(value)))
                {
                    PrepareModification();
                    string oldvalue = plc;
                    plc = value;
                    // asId is kept equal to plc, as the Properties setter also does, although the
                    // AsId getter reads plc directly.
                    asId = value;
                    OnObjectChanged("Plc", oldvalue);
                    // Runs after the change event, so each entry re-derives its data type for the
                    // new PLC (see DoPlcChanged).
                    DoPlcChanged(plc);
                }
            }
        }

        /// <summary>
        /// StructureEntries
        /// </summary>
        [Browsable(false), NotScan]
        public IList StructureEntries
        {
            get
            {
                // Built once per cache lifetime from the children of this handle, ordered by
                // StructIndex ascending. It stays null when no entry manager is available.
                if ((this.structureEntries == null) && (this.StructureEntryManager != null))
                {
                    MemberSelector selector = ParentSelector.Create(Handle, "StructIndex ASC");
                    this.structureEntries = ((IHmiObjectManagerCollections)this.StructureEntryManager).GetDynamicCollection(null, selector, false);
                }
                return this.structureEntries;
            }
        }

        /// <summary>
        /// Count of all StructureMembers in the StructureType
        /// This number is not necessaryly equal to the number of StructureEntries
        /// when there is a entry which is an UDT with more than one LeafChild,
        /// the LeafChildrenCount will be the number of LeafChildren of this UDT.
        /// </summary>
        [Browsable(false), NotScan]
        public int LeafChildrenCount
        {
            get
            {
                // -1 is the stale marker. Any other value, including 0, is returned as cached.
                if (-1 == this.entryCount)
                {
                    if (this.StructureEntries == null)
                    {
                        // Without an entry collection the count is cached as 0 until a handler
                        // resets it.
                        this.entryCount = 0;
                    }
                    else
                    {
                        // Starts from the direct entry count and adds an amount for each entry. A
                        // structure-typed entry adds its type's direct entry count, multiplied by
                        // ArrayCount when that exceeds 1. A non-structure array adds ArrayCount
                        // alone. Example: 3 entries, one of a type with 2 entries and one Int
                        // array of 4, give 3 + 2 + 4 = 9.
                        this.entryCount = this.StructureEntries.Count;

                        //entrycount = nummber of all elementary entries in a structure 
                        //eg the structure contain a sub strucure, the sub structure contain 2 other elementary
                        //the entry count = 2 + number of entries in the sub structure
                        foreach (IHmiObject member in this.StructureEntries)
                        {
                            IHmiStructureEntry entry = member?.BaseHmiObject as IHmiStructureEntry;
                            if (entry != null)
                            {
                                int tmpEntryCount = 0;
                                // Only the sub-structure's direct entries are counted, not its own
                                // leaf count, so deeper nesting adds nothing more here.
                                IHmiStructure subdataType = entry.DataType.GetHmiObject(Context).BaseHmiObject as IHmiStructure;
                                if (subdataType != null)
                                {
                                    tmpEntryCount = subdataType.StructureEntries.Count;
                                }
                                if (1 < entry.ArrayCount)
                                {
                                    // Example: a sub-structure with 2 entries and ArrayCount 3
                                    // adds 6; a plain array of 5 adds 5.
                                    tmpEntryCount = (0 == tmpEntryCount) ? entry.ArrayCount : tmpEntryCount * entry.ArrayCount;
                                }
                                this.entryCount += tmpEntryCount;
                            }
                        }
                    }
                }
                return this.entryCount;
            }
        }

        /// <summary>
        /// Flag, indicating whether the current HMI object is a PLC System Datatype.
        /// Will be serialized in the xml
        /// </summary>
        [Browsable(false), DefaultValue(false)]
        public bool IsPLCSysDefined
        {
            get
            {
                return this.isPLCSysDefined;
            }

            set
            {
                this.isPLCSysDefined = value;
            }
        }

        /// <summary>
        /// Flag, indicating whether the current HMI object is a FB Datatype.
        /// Will be serialized in the xml
        /// </summary>
        [Browsable(false), DefaultValue(false)]
        public bool IsFunctionBlockDefined
        {
            get
            {
                return this.isFunctionBlockDefined;
            }

            set
            {
                this.isFunctionBlockDefined = value;
            }
        }

        /// <summary>
        /// True if layout is needed for symbolic access (e.g. specified
        /// for Plc engineering type "WELRATOR Classic"), otherwise false.
        /// Will be serialized in the xml
        /// </summary>
        [Browsable(false), DefaultValue(false)]
        public bool IsSymbolicAccess
        {
            get
            {
                return this.isSymbolicAccess;
            }

            set
            {
                this.isSymbolicAccess = value;
            }
        }

        [Browsable(false), NotScan, NoCompare]
        public int OffsetAlignment
        {
            get
            {
                return this.offsetAlignment;
            }

            set
            {
                this.offsetAlignment = value;
            }
        }

        #endregion

        #region StructurType Length calculation
        public int GetStructureWholeLength()
        {
            // Refreshes OffsetAlignment from the current PLC and entries before it is checked near
            // the end.
            AdjustOffsetAlignment();

            int length = 0;

            //for each entry in structure get the last entry
            _ = this.ManagerHost[TypeResolver.StructureEntry];

            // Selects just the entry whose StructIndex equals Count - 1, skipping excluded
            // objects, because the structure's size is that entry's end position. With no entries
            // the filter asks for index -1, nothing loads, and the length is 0.
            MemberSelector ms = ParentSelector.Create(Handle, "StructIndex ASC");
            ms.AddFilter(new StructIndexFilter(StructureEntries.Count - 1, CompareOperator.Equal));
            ms.AddFilter(new ExcludeFilter(true, true, true));
            // The field read here was filled when StructureEntries.Count was evaluated just above.
            IList entries = DAHelper.LoadObjects(structureEntryManager, ms, 1, true);

            //calculate the whole Length of the last entry
            if (entries != null && 0 < entries.Count)
            {
                HmiStructureEntry structureEntry = entries[0] as HmiStructureEntry;
                if (structureEntry != null)
                {
                    // Starts from the last entry's byte and bit position; the entry's own size is
                    // then added according to its data type.
                    int byteOffset = structureEntry.StructOffset;
                    int bitOffset = structureEntry.StructBitOffset;

                    // This is the default size when no info service is found; the switch below
                    // replaces or extends it.
                    int entryGrossIntegerPartSize = structureEntry.Length;

                    IDataTypeInfoService infoService = structureEntry.GetService(typeof(IDataTypeInfoService)) as IDataTypeInfoService;
                    //calculate for ExternalDataType
                    if (infoService != null)
                    {
                        // Worked examples for a last entry at byte 10. A String with Length 4,
                        // AdditionalLength 2 and ArrayCount 1 ends at 10 + 6 = 16. A CString with
                        // Length 4 doubles to 8, adds 2, and ends at 20. A WChar with ByteCount 2
                        // ends at 14. Any other type adds its ByteCount.
                        switch ((InternalDataTypes)infoService.InternalDataType)
                        {
                            case InternalDataTypes.String:
                            case InternalDataTypes.WString:
                                entryGrossIntegerPartSize += infoService.AdditionalLength * infoService.ArrayCount;
                                break;
                            case InternalDataTypes.CString:
                                entryGrossIntegerPartSize *= 2;                                 // for WChar
                                entryGrossIntegerPartSize += infoService.AdditionalLength * infoService.ArrayCount;
                                break;
                            case InternalDataTypes.WChar:
                                entryGrossIntegerPartSize = infoService.ByteCount * 2;
                                break;
                            case InternalDataTypes.Boolean:
                                int bitCount = ((IDataTypeBitInfoService)infoService).BitCount;
                                // forced new byte per Bool
                                bitOffset += (1 < structureEntry.ArrayCount && bitCount < 8) ? 8 : bitCount;
                                if (8 <= bitOffset)
                                {
                                    // Carries whole bytes out of the bit position and rounds a
                                    // partial byte up: bit 8 adds 1 byte, and bit 11 adds 1 + 1 =
                                    // 2. The bit position then resets.
                                    int offsetPart1 = bitOffset / 8;
                                    int offsetPart2 = (bitOffset % 8 == 0) ? 0 : 1;
                                    byteOffset += offsetPart1 + offsetPart2;
                                    bitOffset = 0;
                                }
                                entryGrossIntegerPartSize = infoService.ByteCount;
                                break;
                            default:
                                entryGrossIntegerPartSize = infoService.ByteCount;
                                break;
                        }
                        // A non-zero size is added to the byte offset, and any leftover bit
                        // position rounds up to one more byte. Example: byte 4, bit 4, size 1
                        // gives 4 + 1 + 1 = 6.
                        if (0 < entryGrossIntegerPartSize)
                        {
                            byteOffset += entryGrossIntegerPartSize;
                            if (0 < bitOffset)
                            {
                                byteOffset += 1;
                                bitOffset = 0;
                            }
                        }
                    }
                    //for DataType
                    if (0 == entryGrossIntegerPartSize && 0 < bitOffset)
                    {
                        byteOffset += 1;
                        bitOffset = 0;
                    }

                    if (0 != OffsetAlignment && 0 != byteOffset % OffsetAlignment)
                    {
                        byteOffset += byteOffset % 2;
                    }

                    // Remaining bits are rounded up to whole bytes, for example 3 bits become 1
                    // byte, and then added to the byte offset to give the total length.
                    int bitOffsetLength = 0 == bitOffset ? bitOffset : ((bitOffset + 7) / 8);
                    length = byteOffset + bitOffsetLength;
                }
            }
            return length;
        }

        public void AdjustOffsetAlignment()
        {
            // 1 means byte alignment, which is kept when no rule below raises it.
            int alignment = 1;
            // The two PLC names checked here force 2-byte alignment without looking at any
            // entries.
            if (!string.IsNullOrEmpty(plc) &&
                (plc.Equals("WELRATOR S7 Plus") ||
                 plc.Equals("WELRATOR S7 Classic")))
            {
                alignment = 2;
            }
            else    // more engineering types need special offset layout
            {
                // Entries come largest Length first. The loop keeps the highest alignment any
                // calculator reports and stops once it sees 2. Example: replies of 1 then 2 stop
                // at 2 without asking the remaining entries.
                MemberSelector ms = ParentSelector.Create(Handle, "Length DESC");
                ms.AddFilter(new ExcludeFilter(true, true, true));
                IList entries = DAHelper.LoadObjects(StructureEntryManager, ms, true);
                if (entries != null && 0 < entries.Count)
                {
                    IUdtOffsetCalculator calculator = UdtOffsetCalculatorFactory.GetCalculator(plc);
                    foreach (IHmiStructureEntry entry in entries)
                    {
                        int entryAlignment = calculator.GetOffsetAlignment(entry);
                        if (alignment < entryAlignment)
                        {
                            alignment = entryAlignment;
                            if (entryAlignment == 2)    // can't get any higher
                            {
                                break;
                            }
                        }
                    }
                }
            }
            // Written even when no entries load, so for other PLCs an empty structure resets to 1.
            offsetAlignment = alignment;
        }
        #endregion ByteCount calc

        [Browsable(false)]
        public override int ByteCount
        {
            get
            {
                // Not cached: every read reloads the last entry and recomputes the alignment.
                return GetStructureWholeLength();
            }
        }

        public override string AsTypeId
        {
            get
            {
                return "Struct";
            }
        }

        public override string AsId
        {
            get
            {
                // Falls back to the internal id when no PLC is set, which is the same id that
                // DoPlcChanged passes to entries.
                return string.IsNullOrEmpty(plc) ? DataTypeConstants.InternalAsId : plc;
            }
        }

        /// <summary>
        /// internal pesistent properties
        /// </summary>
        [NotScan, Browsable(false)]
        public override IHmiPersistObject Properties
        {
            get
            {
                // Adds this type's own fields to the base property bag; the setter reads back the
                // same six keys.
                IHmiPersistObject props = base.Properties;
                props["Comment"] = comment;
                props["Plc"] = plc;
                props["SortIndex"] = sortIndex;
                props["IsPLCSysDefined"] = isPLCSysDefined;
                props["IsSymbolicAccess"] = isSymbolicAccess;
                props["IsFunctionBlockDefined"] = isFunctionBlockDefined;
                return props;
            }
            set
            {
                base.Properties = value;
                // Each key must hold a value of the expected type, because the unboxing casts of
                // SortIndex and the three flags throw on null.
                this.comment = (string)value["Comment"];
                this.plc = (string)value["Plc"];
                this.sortIndex = (int)value["SortIndex"];
                this.isPLCSysDefined = (bool)value["IsPLCSysDefined"];
                this.isSymbolicAccess = (bool)value["IsSymbolicAccess"];
                this.isFunctionBlockDefined = (bool)value["IsFunctionBlockDefined"];
                // asId follows the restored plc, as in the Plc setter, but no change events or
                // entry adjustments run on this path.
                this.asId = plc;
                value.FreeAdditionalProperties();
            }
        }

        #region Handling of CachedObject
        #region IsValid
        protected override bool DoIsValid(string propertyName, object valueToValidate, out MultiLanguageStringData invalidReason, ValidationScenario reason)
        {
            // Type-specific checks run only when the base check passed and a property name is
            // given. Other property names keep the base result.
            bool ret = base.DoIsValid(propertyName, valueToValidate, out invalidReason, reason);

            if (ret)
            {
                if (propertyName != null && 0 != propertyName.Length)
                {
                    switch (propertyName)
                    {
                        case "Name":
                            // A name must be a string and pass the structure name rule, which is
                            // told whether this is a PLC system type.
                            ret = valueToValidate != null && valueToValidate is string
                                && !HmiStructureNameCheckRule.isInvalidName(valueToValidate.ToString(), this.isPLCSysDefined);
                            break;
                        case "Comment":
                            ret = null == valueToValidate || valueToValidate is string;
                            break;
                        case "Plc":
                            // A null or empty Plc is accepted because IsPlcAllowed allows it.
                            // Otherwise the PLC service must support structures and allow the id.
                            ret = null == valueToValidate || valueToValidate is string;
                            if (ret)
                            {
                                ret = this.IsPlcAllowed(valueToValidate as string);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            return ret;
        }
        #endregion IsValid

        #region Repair
        internal bool IsStructureCorrupt()
        {
            bool corrupt = false;
            List<int> indices = new List<int>(StructureEntries.Count);
            foreach (IHmiStructureEntry entry in StructureEntries)
            {
                indices.Add(entry.StructIndex);
            }
            indices.Sort();
            // Sorted indices must read exactly 0 to Count - 1. Example: 0, 2, 3 fails at position
            // 1, and 0, 1, 1 fails at position 2. An empty structure is not corrupt.
            for (int i = 0; i < indices.Count; ++i)
            {
                if (indices[i] != i)
                {
                    corrupt = true;
                    break;
                }
            }
            return corrupt;
        }

        internal void RepairStructureAndDependingTags()
        {
            // Copies the entries out of the live collection before sorting and renumbering them.
            List<IHmiStructureEntry> entries = new List<IHmiStructureEntry>(StructureEntries.Count);
            foreach (IHmiStructureEntry entry in StructureEntries)
            {
                entries.Add(entry);
            }
            // Orders by the current StructIndex so relative order survives, then renumbering
            // closes gaps: 0, 2, 5 become 0, 1, 2. Entries with equal indices end in an order that
            // List.Sort does not define.
            entries.Sort(CompareStructureEntryIndices);

            int index = 0;
            foreach (IHmiStructureEntry entry in entries)
            {
                entry.StructIndex = index;
                index++;
            }
            ErrorService.AddMessage(this, OutputChannels.Debug, 0, MessageLevels.Information,
                (MultiLanguageString)string.Format("RepairHmiStructure_RepairService: structure '{0}' repaired.", Name), null, null);

            // After renumbering, every non-excluded tag whose data type is this structure is
            // touched.
            IHmiTagManager tagManager = ManagerHost[TypeResolver.Tag] as IHmiTagManager;
            MemberSelector selector = new MemberSelector(tagManager.BuildDataTypeSelector(new Guid[] { Id }), new ExcludeFilter(true, true, true), string.Empty);
            foreach (HmiTag tag in DAHelper.LoadObjects(tagManager as IHmiObjectManagerDataAccess, selector, true))
            {
                HmiObjectHandle dataType = tag.DataType;
                // Clearing the handle first makes the second assignment a real change of value for
                // the tag's DataType setter.
                tag.DataType = HmiObjectHandle.Empty;
                tag.DataType = dataType;
                ErrorService.AddMessage(this, OutputChannels.Debug, 0, MessageLevels.Information,
                    (MultiLanguageString)string.Format("RepairHmiStructure_RepairService: tag '{0}' repaired.", tag.Name), null, null);
            }
        }

        private static int CompareStructureEntryIndices(IHmiStructureEntry x, IHmiStructureEntry y)
        {
            // Null entries sort before non-null ones, and two nulls compare equal.
            if (x == null)
            {
                return y == null ? 0 : -1;
            }
            if (y == null)
            {
                return 1;
            }
            return x.StructIndex.CompareTo(y.StructIndex);
        }
        #endregion Repair

        internal HmiObjectHandleList GetReferredScreenModuleTypes()
        {
            HmiObjectHandleList screenModuleTypes = new HmiObjectHandleList();
            // Follows each property-interface-property back reference up two parents, from
            // property to interface and from interface to owner. The owner is kept when it is a
            // screen module type.
            if (BackReferences != null)
            {
                foreach (HmiObjectReferences.Reference reference in BackReferences)
                {
                    if (reference != null && reference.Handle.HmiType == TypeResolver.PropertyInterfaceProperty)
                    {
                        IHmiPropertyInterfaceProperty property = reference.Handle.GetHmiBaseObject(Context) as IHmiPropertyInterfaceProperty;
                        if (property != null)
                        {
                            IHmiObject propertyInterface = ((IHmiObject)property).Parent.GetHmiBaseObject(Context);
                            if (propertyInterface != null && propertyInterface.Parent.HmiType == TypeResolver.ScreenModuleType)
                            {
                                screenModuleTypes.Add(propertyInterface.Parent);
                            }
                        }
                    }
                }
            }
            return screenModuleTypes;
        }

        public override void ObjectCreated()
        {
            base.ObjectCreated();
        }

        public override void ObjectLoaded(bool firstTime)
        {
            base.ObjectLoaded(firstTime);
        }

        public override void InitializePrototype(IDictionary initData)
        {
            // Set after the base call, to the same value as the DefaultValue attribute on Plc.
            base.InitializePrototype(initData);
            plc = "WELRATOR S7 300/400 MPI";
        }

        #region Destroy
        /// <summary>
        /// Dispose all informations which are opened
        /// </summary>
        protected override void DoDestroy()
        {
            // Releases the cached entry collection before the base teardown.
            if (structureEntries != null)
            {
                structureEntries.Dispose();
                structureEntries = null;
            }
            base.DoDestroy();
        }
        #endregion Destroy

        public override System.Drawing.Icon GetIcon(string name)
        {
            System.Drawing.Icon icon = null;
            System.Resources.ResourceManager resManager = ResourceManager;
            if (null == resManager)
            {
                return icon;
            }

            // The flags decide the resource: function-block first, then PLC system, then the
            // generic structure icon for any non-empty name. A null or empty name with neither
            // flag yields no resource and a null icon.
            string resourceName = name;
            if (IsFunctionBlockDefined)
            {
                resourceName = "InstanceIcon_For_FBHmiStructure";
            }
            else if (isPLCSysDefined)
            {
                resourceName = "InstanceIcon_For_SystemHmiStructure";
            }
            else if (!string.IsNullOrEmpty(name))
            {
                resourceName = "InstanceIcon_For_HmiStructure";
            }

            if (string.IsNullOrEmpty(resourceName))
            {
                return icon;
            }

            // A missing resource or any other failure is logged to the debug channel and gives a
            // null icon. OutOfMemoryException is rethrown.
            try
            {
                System.Drawing.Icon res = resManager.GetObject(resourceName) as System.Drawing.Icon;
                if (null != res)
                {
                    icon = res;
                }
            }
            catch (System.Resources.MissingManifestResourceException e)
            {
                ErrorService.AddMessage(this, OutputChannels.Debug, e);
            }
            catch (System.OutOfMemoryException)
            {
                throw;
            }
            catch (System.StackOverflowException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ErrorService.AddMessage(this, OutputChannels.Debug, ex);
            }

            return icon;
        }

        public override int GetSortedIndex(int preIndex, int? firstPostion = null)
        {
            // Loads all non-excluded structures, then ranks PLC-system and function-block types
            // ahead of the rest, each group ordered by name.
            IHmiObjects typeManager = ManagerHost[TypeResolver.Structure];
            MemberSelector selector = new MemberSelector(new ExcludeFilter(true, false, true), "NAME ASC");
            IList typeList = DAHelper.LoadObjects((IHmiObjectManagerDataAccess)typeManager, selector, true);

            // OrderByDescending on a bool puts true first. Example: system type S and user types A
            // and C give the order S, A, C, so C gets 2. IndexOf gives -1 when this object is not
            // in the loaded list.
            int index = typeList.Cast<HmiStructure>()
                .OrderByDescending(x => x.IsPLCSysDefined || x.IsFunctionBlockDefined)
                .ThenBy(x => x.Name)
                .ToList().IndexOf(this);

            if (firstPostion != null)
            {
                // An optional starting position shifts the index, so 2 with firstPostion 10 gives
                // 12.
                index += firstPostion ?? 0;
            }
            return index;
        }
        #endregion Handling of CachedObject

        #region Standart ICachedObject internals
        protected override bool DoIsReadonly(string propertyName)
        {
            bool readonlyFlag = false;

            // Every property is read-only for PLC-system and function-block types, whatever the
            // base says.
            if (isPLCSysDefined || isFunctionBlockDefined)
            {
                readonlyFlag = true;
            }
            else
            {
                readonlyFlag = base.DoIsReadonly(propertyName);
            }

            return readonlyFlag;
        }

        public override string GetInfoText()
        {
            // Falls back to the raw PLC id when no PLC service is available.
            string displayName = plc;

            if (PlcService != null)
            {
                displayName = PlcService.DisplayName(plc);
            }

            return displayName;
        }
        #endregion

        #region ISupportUndo Member
        [NotScan, Browsable(false)]
        public UndoOperation UndoState { get; set; }
        #endregion
        public bool ShouldQueryDelete()
        {
            // True when any property interface property refers to this structure; these are the
            // references GetReferredScreenModuleTypes follows. Other kinds of back reference do
            // not count.
            bool isUsed = false;
            if (this.BackReferences != null)
            {
                // are there references from ScreenModuleTypes?
                IHmiObjectHandleList list = ((IHmiObjectReferencesEx)BackReferences).GetReferencesByType(TypeResolver.PropertyInterfaceProperty);

                if ((list != null) && (0 < list.Count))
                {
                    isUsed = true;
                }
            }
            return isUsed;
        }

        #region Overrides of HmiObject
        public void DoOnChildObjectCreated(Object child)
        {
            // With a synchronizing invoker, the handling is queued through BeginInvoke and this
            // call returns before it runs; otherwise it runs inline.
            ISynchronizeInvoke asyncCaller = IsAsyncCallPossible();
            if (null != asyncCaller)
            {
                asyncCaller.BeginInvoke(new System.Action<object>(DoOnChildObjectCreatedInternal), new object[] { child });
            }
            else
            {
                DoOnChildObjectCreatedInternal(child);
            }
        }

        private void DoOnChildObjectCreatedInternal(Object child)
        {
            IHmiObject hmiChild = child as IHmiObject;
            if (null != hmiChild && TypeResolver.IsStructureEntry(hmiChild.HmiType))
            {
                // Alignment is refreshed from the current entries before the added entry is
                // handled.
                AdjustOffsetAlignment();
                this.HandleStructureEntryAdded(hmiChild);
            }
        }

        protected override void DoOnChildObjectChanged(Object child, ObjectChangedEventArgs args, int pendingNotifications)
        {
            IHmiObject hmiChild = child as IHmiObject;
            if (null != hmiChild && TypeResolver.IsStructureEntry(hmiChild.HmiType))
            {
                AdjustOffsetAlignment();
                this.HandleStructureEntryChanged(hmiChild, args);
            }
        }

        protected override void DoOnChildObjectDeleted(Object child, ObjectDeletedEventArgs args, int pendingNotifications)
        {
            IHmiObject hmiChild = child as IHmiObject;
            if (null != hmiChild && TypeResolver.IsStructureEntry(hmiChild.HmiType))
            {
                AdjustOffsetAlignment();
                this.HandleStructureEntryRemoved(hmiChild, args);
            }
        }
        #endregion Overrides of HmiObject
        #region Event handlers
        private void HandleStructureEntryChanged(Object sender, ObjectChangedEventArgs args)
        {
            // Only named property changes are handled. Layout properties trigger length
            // propagation, type changes also mark the leaf count stale, and Name forwards a rename
            // to referencing objects.
            if (null != args && null != args.PropertyName)
            {
                switch (args.PropertyName)
                {
                    case "Length":
                    case "StructOffset":
                    case "StructBitOffset":
                        this.PrepareModification();
                        // args is cast to HmiObjectEventArgs. Its Object is the changed entry,
                        // whose Length is recalculated before lengths are pushed to entries that
                        // embed this structure.
                        this.UpdateStructureLength(((HmiObjectEventArgs)args).Object as IHmiStructureEntry);
                        this.UpdateBackReferenceLength();
                        // Raised with no old value, since the size is computed on read rather than
                        // stored.
                        OnObjectChanged("ByteCount", null);
                        AdjustOffsetAlignment();
                        return;
                    case "DataType":
                    case "ArrayCount":
                        // Entry changed means Entry count also changed
                        this.entryCount = -1;
                        this.UpdateStructureLength(((HmiObjectEventArgs)args).Object as IHmiStructureEntry);
                        this.UpdateBackReferenceLength();
                        OnObjectChanged("ByteCount", null);
                        AdjustOffsetAlignment();
                        return;
                    case "Name":
                        if (null != args && null != this.BackReferences)
                        {
                            // Collects Ids already notified, so an object that refers to the entry
                            // more than once gets a single notice.
                            IList handled = new ArrayList();
                            // Walks the changed entry's own back references, not this structure's.
                            foreach (HmiObjectReferences.Reference reference in ((HmiObjectEventArgs)args).Object.BackReferences)
                            {
                                if (null != reference)
                                {
                                    IHmiObject backReferenceObject = reference.Handle.GetHmiObject(Context);
                                    if (null != backReferenceObject)
                                    {
                                        IModificationSupport modSupport = backReferenceObject.BaseHmiObject as IModificationSupport;
                                        if (null != modSupport && !handled.Contains(backReferenceObject.Id))
                                        {
                                            handled.Add(backReferenceObject.Id);
                                            modSupport.ReferredObjectChanged(((HmiObjectEventArgs)args).Object, "Name");
                                        }
                                    }
                                }
                            }
                            // After the notices, the structure itself reports a Name change with
                            // no old value.
                            OnObjectChanged("Name", null);
                        }
                        break;
                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// Event Handler for Property DataType Added
        /// </summary>
        private void HandleStructureEntryAdded(Object sender)
        {
            // The cached count and collection are dropped so the next reads include the new entry.
            this.entryCount = -1;
            this.structureEntries?.Dispose();
            this.structureEntries = null;
            // Without a sender or back references nothing else runs, including the length updates
            // at the end.
            if (null != sender && null != this.BackReferences)
            {
                List<Guid> processed = new List<Guid>();
                foreach (HmiObjectReferences.Reference reference in this.BackReferences)
                {
                    if (null != reference)
                    {
                        IHmiObject backReferenceObject = reference.Handle.GetHmiObject(Context);
                        if (null != backReferenceObject)
                        {
                            HmiStructureEntry structureEntry = backReferenceObject as HmiStructureEntry;
                            if (null != structureEntry)
                            {
                                // A back reference that is a structure entry means another
                                // structure uses this one as a member type, so that entry is told
                                // this structure's entries changed.
                                structureEntry.NotifyReferencedStructureEntriesChange(this.Handle);
                            }

                            IModificationSupport modSupport = backReferenceObject.BaseHmiObject as IModificationSupport;
                            // Each non-deleted referrer with modification support is notified
                            // once, keyed by Id.
                            if (null != modSupport && !backReferenceObject.Deleted
                                && !processed.Contains(backReferenceObject.Id))
                            {
                                processed.Add(backReferenceObject.Id);
                                // Three cases are handled. If this structure was itself undeleted,
                                // referrers get a DataType change. If the added entry was
                                // undeleted, they get a DataType change naming the entry's parent.
                                // Otherwise they get a plain added notice carrying the new entry.
                                if (this.UndoState == UndoOperation.Undeleted)
                                {
                                    modSupport.ReferredObjectChanged(this, "DataType");
                                    OnObjectChanged("ByteCount", null);
                                }
                                else
                                {
                                    HmiStructureEntry parent = sender as HmiStructureEntry;
                                    if (null != parent && UndoOperation.Undeleted == parent.UndoState)
                                    {
                                        modSupport.ReferredObjectChanged(parent.Parent.GetHmiBaseObject(Context), "DataType");
                                    }
                                    else
                                    {
                                        modSupport.ReferredObjectAdded(this, sender as IHmiObject);
                                    }
                                }
                            }
                        }
                    }
                }
                // Recomputes the new entry's length, then pushes this structure's whole length to
                // entries that embed it.
                this.UpdateStructureLength(sender as IHmiStructureEntry);
                this.UpdateBackReferenceLength();
            }
        }
        private void HandleStructureEntryRemoved(Object sender, HmiObjectEventArgs args)
        {
            // Unlike an add, alignment and ByteCount are refreshed before any referrer is
            // notified, and this happens even when there are no back references.
            this.entryCount = -1;
            this.structureEntries?.Dispose();
            this.structureEntries = null;
            AdjustOffsetAlignment();
            OnObjectChanged("ByteCount", null);
            if (null != args && null != this.BackReferences)
            {
                IList handled = new ArrayList();
                foreach (HmiObjectReferences.Reference reference in this.BackReferences)
                {
                    if (null != reference)
                    {
                        IHmiObject backReferenceObject = reference.Handle.GetHmiObject(Context);
                        if (null != backReferenceObject)
                        {
                            HmiStructureEntry structureEntry = backReferenceObject as HmiStructureEntry;
                            if (null != structureEntry)
                            {
                                structureEntry.NotifyReferencedStructureEntriesChange(this.Handle);
                            }

                            IModificationSupport modSupport = backReferenceObject.BaseHmiObject as IModificationSupport;
                            if (null != modSupport && !backReferenceObject.Deleted
                                && !handled.Contains(backReferenceObject.Id))
                            {
                                handled.Add(backReferenceObject.Id);
                                // Referrers receive the removed entry from args, once per Id, and
                                // deleted referrers are skipped.
                                modSupport.ReferredObjectRemoved(this, args.Object);
                            }
                        }
                    }
                }
                // The removed entry has no length to recompute; only embedding entries get the new
                // whole length.
                this.UpdateBackReferenceLength();
            }
        }
        #endregion Event handlers

        #region Streucture specific internals

        private bool IsPlcAllowed(string plcId)
        {
            bool ret = false;
            // An empty id is allowed. A non-empty id needs a PLC service, a known PLC that
            // supports structures, and the service's own permission, and lacking any of these
            // gives false.
            if (string.IsNullOrEmpty(plcId))
            {
                ret = true;
            }
            else if (null != PlcService)
            {
                if (PlcService.Plc(plcId)?.SupportStructures ?? false)
                {
                    ret = PlcService.IsPlcAllowed(plcId, string.Empty);
                }
            }

            return ret;
        }

        private void DoPlcChanged(string newPlc)
        {
            if (this.StructureEntries != null && 0 < this.StructureEntries.Count)
            {
                // An empty or null PLC is passed to entries as the internal id, the same id that
                // AsId reports.
                string plcNewName = newPlc == null || newPlc.Length == 0 ? DataTypeConstants.InternalAsId : newPlc;
                foreach (object member in StructureEntries)
                {
                    IHmiStructureEntry entry = (((IHmiObject)member) as IHmiObject)?.BaseHmiObject as IHmiStructureEntry;
                    if (entry != null)
                    {
                        entry.AdjustDataType(plcNewName);
                        // Each entry first adjusts its data type to the PLC and then notifies its
                        // own referrers.
                        entry.NotifyReferencesStructureEntries();
                    }
                }
            }
        }

        /// <summary>
        /// backreference length have to be updated after change of:
        /// Length, Offset, StructureType, ArrayCount, StructureName, Add Entry to Structure
        /// </summary>
        private void UpdateBackReferenceLength()
        {
            // Finds non-deleted structure entries that use this structure as their type, excluding
            // those whose parent Id equals this structure's parent Id.
            List<HmiStructureEntry> entries = ((IHmiObjectReferencesEx)Handle.GetHmiBaseObject(((IInternalContext)manager).ManagerHost[TypeResolver.Structure] as HmiObjectManager).BackReferences)
                                                    .GetReferencingObjects(TypeResolver.StructureEntry.FullName)
                                                    .Cast<HmiStructureEntry>()
                                                    .Where(obj => obj.Parent.Id != this.Parent.Id && !obj.Deleted).ToList();
            IList handledEntities = new ArrayList();
            foreach (HmiStructureEntry entry in entries)
            {
                IHmiStructureEntry referencingEntry = entry.Handle.GetHmiObject(this.Context) as IHmiStructureEntry;
                if (null != referencingEntry)
                {
                    if (referencingEntry.Parent.Id != this.Parent.Id &&
                        !handledEntities.Contains(referencingEntry.Id))
                    {
                        // Ids are recorded so an entry listed more than once is updated only once.
                        handledEntities.Add(referencingEntry.Id);

                        // update length, only if at least one StructEntry exists
                        if (null != StructureEntries && 0 < StructureEntries.Count && StructureEntries[0] is IHmiStructureEntry)
                        {
                            // An embedding entry's length is this structure's whole length times
                            // its ArrayCount, so 12 bytes and ArrayCount 3 give 36, and the
                            // entries after it are then shifted. This runs only when the structure
                            // has at least one entry, and the whole length is recomputed for each
                            // embedding entry.
                            referencingEntry.Length = this.GetStructureWholeLength() * (referencingEntry as IHmiArray).ArrayCount;
                            referencingEntry.AdjustSubsequentOffset();
                        }
                    }
                }
            }
        }

        private int GetLatsStructureEntryLength(IHmiStructureEntry structEntry)
        {
            int length = structEntry.Length;
            IServiceProvider referencedDataType = structEntry.DataType.GetHmiObject(Context) as IServiceProvider;
            if (referencedDataType != null)
            {
                IDataTypeInfoService infoService = referencedDataType.GetService(typeof(IDataTypeInfoService)) as IDataTypeInfoService;
                if (infoService != null)
                {
                    switch ((InternalDataTypes)infoService.InternalDataType)
                    {
                        case InternalDataTypes.Boolean:
                            if (1 < this.ArrayCount)    // forced new byte per Bool
                            {
                                length = (((IDataTypeBitInfoService)infoService).BitCount + 7) / 8;
                            }
                            else
                            {
                                length = infoService.ByteCount;
                            }
                            break;
                        case InternalDataTypes.String:
                        case InternalDataTypes.WString:
                        case InternalDataTypes.CString:
                            length += infoService.AdditionalLength;
                            break;
                    }
                }
            }
            return length;
        }

        /// <summary>
        /// adjust length for next entries in struct
        /// </summary>
        /// <param name="structureEntry"></param>
        private void UpdateStructureLength(IHmiStructureEntry structureEntry)
        {
            // The entry derives its adjusted length from its current one, and the result is
            // written back through the Length setter.
            structureEntry.Length = structureEntry.AdjustLength(structureEntry.Length);
        }

        public bool ValidateCurrentNestingDepth(IHmiStructure hmiStructure)
        {
            var currentDepth = this.CalculateNestingDepth(hmiStructure);
            // Depth counts every structure in the longest chain, the starting one included. A
            // containing B, C and D in a chain passes; a fifth level fails.
            return currentDepth <= 4;
        }

        public int CalculateNestingDepth(IHmiStructure hmiStructure)
        {
            // Measures the structure passed in, which need not be this one, as the longest forward
            // chain, or 0 when no entry has a structure type. Example: A with a B member and B
            // with a C member give chains [A,B] and [A,B,C], so the depth is 3.
            var chainedReferences = CalculateForwardReferences(hmiStructure);

            if (chainedReferences.Count != 0)
            {
                return chainedReferences.Max(x => x.Count);
            }

            return 0;
        }

        List<List<IHmiStructure>> CalculateBackReferences(IHmiStructure startStructure)
        {
            var visited = new HashSet<IHmiStructure>();
            var references = new List<List<IHmiStructure>>();

            void NestingStructureCheckBFS(IHmiStructure structure)
            {
                var queue = new Queue<List<IHmiStructure>>();
                queue.Enqueue(new List<IHmiStructure> { structure });

                while (queue.Count > 0)
                {
                    var currentChain = queue.Dequeue();
                    var currentStructure = currentChain.Last();

                    if (currentStructure != null && !visited.Contains(currentStructure))
                    {
                        visited.Add(currentStructure);
                        references.Add(new List<IHmiStructure>(currentChain));

                        var parentStructures = ((IHmiObjectReferencesEx)currentStructure.BackReferences).GetReferencingObjects(TypeResolver.StructureEntry.FullName)
                            .Cast<HmiStructureEntry>()
                            .Where(entry => !entry.Deleted)
                            .ToList();

                        foreach (var entry in parentStructures)
                        {
                            var parentStructure = entry.Parent.GetHmiBaseObject(Context) as IHmiStructure;
                            if (parentStructure != null)
                            {
                                var newChain = new List<IHmiStructure>(currentChain) { parentStructure };
                                queue.Enqueue(newChain);
                            }
                        }
                    }
                }
            }

            NestingStructureCheckBFS(startStructure);
            return references;
        }

        List<List<IHmiStructure>> CalculateForwardReferences(IHmiStructure start)
        {
            var template = new List<IHmiStructure>();
            return GetNestedReferences(start, template);
        }

        List<List<IHmiStructure>> GetNestedReferences(IHmiStructure udt, List<IHmiStructure> template)
        {
            var results = new List<List<IHmiStructure>>();
            // Depth-first over the entries: each structure-typed entry records the chain so far
            // plus its type, then recurses with that chain as the new prefix. At the first level
            // the chain starts with udt itself, and entries of other types add nothing.
            foreach (IHmiStructureEntry structureEntry in udt.StructureEntries)
            {
                IHmiStructure dataTypeTemp = structureEntry.DataType.GetHmiBaseObject(Context) as IHmiStructure;
                if (dataTypeTemp != null)
                {
                    // Copies the prefix so sibling entries build separate chains.
                    var chainedDataTypes = template.ToList();
                    if (template.Count == 0)
                    {
                        chainedDataTypes = new List<IHmiStructure> { udt, dataTypeTemp };
                    }
                    else
                    {
                        chainedDataTypes.Add(dataTypeTemp);
                    }

                    results.Add(chainedDataTypes);

                    var udtsForList = GetNestedReferences(dataTypeTemp, chainedDataTypes);
                    results.AddRange(udtsForList);
                }
            }
            return results;
        }
        #endregion Streucture specific internals
    }
}
