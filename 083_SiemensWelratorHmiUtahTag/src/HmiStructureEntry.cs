namespace Siemens.Welrator.Hmi.Utah.Tag {
	#region Using directives
	using Siemens.Welrator.Hmi.Utah.Common.Base;
	using Siemens.Welrator.Hmi.Utah.Device;
	using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Globalization;
	using System.Linq;
	using IEnumerable = System.Collections.IEnumerable;
	#endregion

	/// <summary>
	/// Represents a member of an HMI structure (user-defined data type).
	/// </summary>
	[TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Localize.LocalizableTypeConverter, Common.Localize")]
	public class HmiStructureEntry : HmiObject, IHmiStructureEntry, ICachedObject, IHmiTagProps, IHmiArray, IServiceProvider, IComparable, ISupportUndo {

		#region Fields

		private string comment;
		private int arrayCount;
		private int structIndex;
		private string startValue;
		private HmiObjectHandle dataType;
		private HmiObjectHandle limitLow;
		private HmiObjectHandle limitLowHigh;
		private HmiObjectHandle limitHighLow;
		private HmiObjectHandle limitHigh;
		private bool linearScaling;
		private double scalingOSLow;
		private double scalingOSHigh;
		private double scalingASLow;
		private double scalingASHigh;
		private int structOffset;
		private int structBitOffset;
		private int length;
		private bool inReferredObjectChanged;
		private uint localId;
		private string section;

		/// <summary>
		/// Indicates whether the ArrayCount property is currently being changed.
		/// </summary>
		[NoCompare()]
		[UtahIgnore()]
		private bool isArrayCountChanging;

		/// <summary>
		/// Determines the type of operation on the Length property.
		/// </summary>
		/// <remarks>
		/// If this field is <c>true</c>, the Length was triggered by the user, otherwise the Length is set by
		/// the ArrayCount property was triggered.
		/// </remarks>
		[NoCompare()]
		[UtahIgnore()]
		private bool isLengthChanging;

		/// <summary>
		/// Caches the associated data type service once retrieved and allows for caching in tests.
		/// </summary>
		[NoCompare()]
		[UtahIgnore()]
		private IServiceProvider dataTypeInfoService;

		// Constraints for various properties. They are static for better performance.
		// ReSharper disable InconsistentNaming
		[NoCompare()]
		[UtahIgnore()]
		private static IUserInputConstraints scalingConstraints;
		[NoCompare()]
		[UtahIgnore()]
		private static IUserInputConstraints arrayCountConstraints;
		[NoCompare()]
		[UtahIgnore()]
		private static IUserInputConstraints structOffsetConstraints;
		[NoCompare()]
		[UtahIgnore()]
		private static IUserInputConstraints structBitOffsetConstraints;
		[NoCompare()]
		[UtahIgnore()]
		private static IUserInputConstraints lengthConstraints;
		// ReSharper restore InconsistentNaming

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="HmiStructureEntry"/> class.
		/// </summary>
		public HmiStructureEntry() {
			// StructOffset -1 means no offset has been assigned yet. ScalingOSHigh 100 and
			// ScalingASHigh 10 match the scaling DefaultValue attributes.
			arrayCount = 1;
			dataType = HmiObjectHandle.Empty;
			length = 2;
			limitHigh = HmiObjectHandle.Empty;
			limitHighLow = HmiObjectHandle.Empty;
			limitLowHigh = HmiObjectHandle.Empty;
			limitLow = HmiObjectHandle.Empty;
			scalingOSHigh = 100;
			scalingASHigh = 10;
			structOffset = -1;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets a value indicating whether the displayed value set is limited to constants only.
		/// </summary>
		/// <value><c>true</c> if constants only, otherwise <c>false</c>.</value>
		public static bool ConstantLimitsOnly => false;

		/// <summary>
		/// Gets a value indicating whether only external data types are supported.
		/// </summary>
		/// <value>Is always <c>true</c>.</value>
		public static bool ExternalDataTypesOnly => true;


		/// <summary>
		/// Gets or sets the name of the tag.
		/// </summary>
		/// <value>The name of the tag.</value>
		[NotScan()]
		public override string Name { 
			get {
				return base.Name; 
			}
			set {
				string oldValue = base.Name;
				base.Name = value;
				OnObjectChanged("Name", oldValue);
			}
		}

		/// <summary>
		/// Gets or sets the comment for the object.
		/// </summary>
		/// <value>The comment for the object.</value>
		[Category("Comment")]
		[Description("Comment")]
		[Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.UIHmiTextEditor, Startup", typeof(System.Drawing.Design.UITypeEditor))]
		public string Comment {
			get { return comment; }
			set {
				// A null comment always counts as a change, even when the new value is also null.
				if ((comment == null) || (false == comment.Equals(value))) {
					PrepareModification();
					string oldComment = comment;
					comment = value;
					OnObjectChanged("Comment", oldComment);
				}
			}
		}

		/// <summary>
		/// Gets or sets the index of the structure within unsorted list of structure
		/// </summary>
		/// <value>The index of the struct.</value>
		[DefaultValue(-1)]
		[Browsable(false)]
		public int StructIndex {
			get { return structIndex; }
			set {
				if (false == structIndex.Equals(value)) {
					PrepareModification();
					int oldValue = structIndex;
					structIndex = value;
					OnObjectChanged("StructIndex", oldValue);
				}
			}
		}

		/// <summary>
		/// Gets or sets the offset value of structure table entry.
		/// </summary>
		/// <value>the value of StructOffset field</value>
		[DefaultValue(-1)]
		[Category("BaseValues")]
		[Description("Offset")]
		public int StructOffset {
			get {
				return structOffset;
			}
			set {
				if (false == structOffset.Equals(value)) {
					PrepareModification();
					int oldValue = structOffset;
					structOffset = value;
					// No neighbour adjustment runs while undo or redo replays values, or while
					// tests lock the offsets. Replayed offsets would otherwise be recomputed and
					// cascade through the following members.
					if ((false == LockStructOffsetAdjust) && ((UndoOperation.InActive == UndoState))) {
						DoStructOffsetChanged(oldValue, value);
					}
					OnObjectChanged("StructOffset", oldValue);
				}
			}
		}

		/// <summary>
		/// Gets or sets the BitOffset value of structure table entry.
		/// </summary>
		/// <value>the value of StructBitOffset field</value>
		[DefaultValue(-1)]
		[Category("BaseValues")]
		[Description("BitOffset")]
		public int StructBitOffset {
			get {
				return structBitOffset;
			}
			set {
				if (false == structBitOffset.Equals(value)) {
					PrepareModification();
					int oldValue = structBitOffset;
					structBitOffset = value;
					if ((false == LockStructOffsetAdjust) && ((UndoOperation.InActive == UndoState))) {
						DoStructBitOffsetChanged(oldValue, value);
					}
					OnObjectChanged("StructBitOffset", oldValue);
				}
			}
		}

		/// <summary>
		/// Gets or sets the array count
		/// </summary>
		/// <value>the value of ArrayCount field</value>
		[DefaultValue(1)]
		[Range(MinValue = 1, MaxValue = 5000)]
		[Category("General")]
		[Description("ArrayCount")]
		public int ArrayCount {
			get { return arrayCount; }
			set {
				if (arrayCount.Equals(value)) {
					return;
				}

				PrepareModification();
				int oldArrayCount = arrayCount;

				// The flag stays set for the whole change. The length calculators read it to treat
				// the current length as per-element.
				isArrayCountChanging = true;
				// The stored count is the clamped value.
				arrayCount = DoArrayCountChanging(value);

				if (UndoOperation.InActive == UndoState) {
					DoArrayCountChanged(oldArrayCount, value);
				}

				OnObjectChanged("ArrayCount", oldArrayCount);
				isArrayCountChanging = false;
			}
		}

		/// <summary>
		/// Gets or sets the local id which is exported and imported in XML.
		/// </summary>
		/// <value>The local id.</value>
		[Browsable(false)]
		public uint LocalId {
			get { return localId; }
			set {
				if (localId != value) {
					PrepareModification();
					uint oldValue = localId;
					localId = value;
					OnObjectChanged("LocalId", oldValue);
				}
			}
		}

		/// <summary>
		/// Gets or sets the section which is exported and imported in XML.
		/// </summary>
		/// <value>The section.</value>
		[Browsable(false)]
		public string Section {
			get { return section; }
			set {
				// Sections that differ only in letter case count as equal, here and in
				// IsDifferentFBSection.
				if (false == string.Equals(section, value, StringComparison.OrdinalIgnoreCase)) {
					PrepareModification();
					string oldSection = section;
					section = value;
					DoSectionChanged(oldSection, value);
					OnObjectChanged("Section", oldSection);
				}
			}
		}

		/// <summary>
		/// This property is used by tests, in order to disable automatic changes to the offset.
		/// </summary>
		[NotScan]
		[Browsable(false)]
		public bool LockStructOffsetAdjust { get; set; }

		/// <summary>
		/// Increasing offset if dataType was changed
		/// </summary>
		public void AdjustOffset(int structOffset, int structBitOffset) {
			// Realignment only happens when the entry occupies storage, either a positive length
			// or a zero-length array. Otherwise the given offsets are stored as they are.
			if (0 < Length || (1 < ArrayCount && 0 == Length)) {
				// A pending bit position means the previous member ended inside a byte, so this
				// member starts at the next byte with bit 0. For example, offset 4 with bit 3
				// becomes 5 with bit 0.
				if (0 < structBitOffset) {
					if ((1 < ArrayCount) && ((int)InternalDataTypes.Bool == DataTypeInfoService.InternalDataType)
						&& (DataTypeInfoService.AsId.Equals("WELRATOR S7 Plus") || DataTypeInfoService.AsId.Equals("WELRATOR S7 Classic"))) {
						// On the two AsIds tested above, a Bool array moves two bytes instead of
						// one. Offset 4 with bit 3 becomes 6 with bit 0.
						structOffset += 2;
					}
					else {
						structOffset++;
					}
					structBitOffset = 0;
				}
			}
			// The bit offset is stored before the byte offset. Each setter may cascade into
			// neighbour adjustment when offsets are not locked and no undo is running.
			StructBitOffset = structBitOffset;
			StructOffset = structOffset;
		}

		/// <summary>
		/// Adjust offset's value from the prev tags in order to calculate the current StructOffset and StructBitOffset value
		/// </summary>
		public void AdjustOnPrevOffset() {
			if (structIndex > 0) {
				var memberSelector = ParentSelector.Create(Parent, "StructIndex ASC");
				memberSelector.AddFilter(new StructIndexFilter(structIndex - 1, CompareOperator.EqualTo));
				// Only the entry with StructIndex one below is loaded. The first entry, with index
				// 0, keeps its offsets.
				var structureEntries = DAHelper.LoadObjects(Manager, memberSelector, 1, true);
				if (structureEntries != null && structureEntries.Count > 0) {
					var prevItem = structureEntries[0] as IHmiStructureEntry;
					if (prevItem != null) {
						AdjustOffset(prevItem);
					}
				}
			}
		}

		/// <summary>
		/// Adjust the StructOffset and StructBitOffset by a start entry and by calculating the count of the neccessary byte.
		/// The entry object don't have to be equal the prev one, it also can be every StructEntry as start calculation point
		/// </summary>
		/// <param name="previousEntry">prev StructooresEntry</param>
		public void AdjustOffset(IHmiStructureEntry previousEntry) {
			(int prevOffset, int prevBitOffset) = UdtOffsetCalculatorFactory.GetCalculator(Plc).CalculateTargetOffsetFromBase(previousEntry, this);
			AdjustOffset(prevOffset, prevBitOffset);
		}

		/// <summary>
		/// Adjusts the data type to new Plc id.
		/// </summary>
		public void AdjustDataType(string plcId) {
			var dataTypeManager = ManagerHost[TypeResolver.DataType] as IHmiDataTypeManager;
			if (dataTypeManager != null) {
				// load datatype with the corresponding plcId
				DataType = dataTypeManager.GetDataTypeOnDifferentPlc(dataType, plcId);
			}
		}

		/// <summary>
		/// Adjusts StructureEntry's length to be according to DataType's and ArrayCount's properties.
		/// </summary>
		/// <param name="oldLength">The old length.</param>
		/// <returns>The corrected length</returns>
		public int AdjustLength(int oldLength) {
			int length = oldLength;

			IDataTypeInfoService dataTypeInfoService = DataTypeInfoService;
			if (dataTypeInfoService != null) {
				var dataType = (InternalDataTypes)dataTypeInfoService.InternalDataType;
				switch (dataType) {

					#region String / Char
					case InternalDataTypes.String:
					case InternalDataTypes.WString:
					case InternalDataTypes.StringChar:
						int minLength = 1;

						int byteCount = dataTypeInfoService.ByteCount;
						const int MaxLength = 65535;

						// Only internal-AsId strings are capped at 65535 bytes here. Other targets
						// keep the ByteCount reported by the type.
						if (dataTypeInfoService.AsId.Equals(DataTypeConstants.InternalAsId) && MaxLength < byteCount) { 
							byteCount = MaxLength;
						}

						// A length outside 1..byteCount falls back to the full byte count of the
						// type.
						if ((length < minLength) || (length > byteCount)) {
							length = byteCount;
						}

						// Internal strings leave the switch and reach the generic
						// multiply-by-ArrayCount at the end of the method.
						if (dataTypeInfoService.AsId.Equals(DataTypeConstants.InternalAsId)) {
							break;
						}

						// Outside a count change the length is already the total, so it is
						// returned as is. During a count change it is treated as per-element and
						// multiplied.
						if (false == isArrayCountChanging) {
							return length;
						}

						return length * ArrayCount;

					#endregion

					default:
						// A Bool array takes whole bytes for its bits, rounded up. For example, 10
						// bits gives (10 + 7) / 8 = 2 bytes. A single Bool reports the type's own
						// ByteCount instead.
						return (InternalDataTypes.Bool == dataType) && (1 < ArrayCount) ?
							(((IDataTypeBitInfoService)dataTypeInfoService).BitCount + 7) / 8 : // rounded up to nearest Byte
							dataTypeInfoService.ByteCount;
				}
			}

			// This is reached when no type info exists, or for internal strings. An array stores
			// element length times count, so 10 bytes with 4 elements gives 40.
			if (ArrayCount > 1) {
				return length * ArrayCount;
			}

			return length;
		}

		/// <summary>
		/// Determines whether current entry will be operated in data access on a standalone fb interface.
		/// </summary>
		/// <returns></returns>
		public bool IsDifferentFBSection() {
			// Only function-block structures have sections, so other parents never report a
			// section boundary.
			if ((Parent.GetHmiBaseObject(Context) as IHmiStructure) is { IsFunctionBlockDefined: false }) {
				return false;
			}
			if (structIndex > 0) {
				var memberSelector = ParentSelector.Create(Parent, "StructIndex ASC");
				memberSelector.AddFilter(new StructIndexFilter(structIndex - 1, CompareOperator.EqualTo));
				IList structureEntries = DAHelper.LoadObjects(this.Manager, memberSelector, 1, true);
				if (structureEntries != null && structureEntries.Count > 0) {
					if (structureEntries[0] is IHmiStructureEntry prevItem) {
						// A new section starts wherever this member's section differs from the
						// previous member's.
						return !string.Equals(prevItem.Section, this.Section, StringComparison.OrdinalIgnoreCase);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Determines whether the data type is recursive.
		/// </summary>
		/// <param name="rootStructure">The structure containing <code>rootDataType</code>.</param>
		/// <param name="rootDataType">The root data.</param>
		/// <param name="notifyReference">When set to <code>true</code>, also notify referencing structure entries about the change.</param>
		public bool IsRecursiveDataType(HmiObjectHandle rootStructure, HmiObjectHandle rootDataType, bool notifyReference = false) {
			bool isRecursive = false;

			if (rootDataType.GetHmiBaseObject(Context) is IHmiStructure) {
				// A structure used as a member of itself is the direct case and needs no search.
				isRecursive = rootDataType == rootStructure;

				if (false == isRecursive) {
					// Both searches are seeded with the owning structure. Reaching it again from
					// the new type, downward or upward, means the type would contain itself.
					HashSet<HmiObjectHandle> stack = new HashSet<HmiObjectHandle> { rootStructure };
					HashSet<HmiObjectHandle> backstack = new HashSet<HmiObjectHandle> { rootStructure };

					// The downward search finds the owner inside the new type's members. The
					// upward search finds the new type among the owner's containers.
					isRecursive = IterateForwardStructure(rootDataType, ref stack) || IterateBackwardStructure(rootDataType, ref backstack);
				}

				if (notifyReference) {
					NotifyReferencesStructureEntries();
				}
			}

			return isRecursive;
		}
		
		/// <summary>
		/// Notify referring structure entries about a change to an array or structure.
		/// </summary>
		public void NotifyReferencesStructureEntries() {
			var matches = ((IHmiObjectReferencesEx)Parent.GetHmiBaseObject((IHmiObjects)(((IInternalContext)manager).ManagerHost[TypeResolver.Structure] as HmiObjectManager)).BackReferences)
				.GetReferencingObjects(TypeResolver.StructureEntry.FullName)
				.Cast<HmiStructureEntry>()
				.Where(obj => obj.Parent.Id != Parent.Id && !obj.Deleted)
				.ToList();

			if (matches.Count > 0) {
				foreach (var match in matches) {
					// Referencing entries in other structures get a DataType change event with
					// their unchanged type, so they recompute against this structure's new layout.
					match.OnObjectChanged("DataType", match.dataType);
				}
			}
		}

		/// <summary>
		/// Notify referring structure entries about a change to an array or structure.
		/// </summary>
		public void NotifyReferencedStructureEntriesChange(HmiObjectHandle hmiObjectHandle) {
			// Prototypes do not notify their parent structure.
			if (false == Prototype && hmiObjectHandle.GetHmiObject(Context) is HmiStructure copiedStructure) {
				ObjectChangedEventArgs args = new ObjectChangedEventArgs(this, "DataType", hmiObjectHandle);

				if (Parent.GetHmiBaseObject((IHmiObjects)(((IInternalContext)manager).ManagerHost[TypeResolver.Structure] as HmiObjectManager)) is HmiStructure structure) {
					structure.OnChildObjectChanged(this, args);
				}
			}
		}

		/// <summary>
		/// Gets the offset alignment of the considered data type. Returns 1 if none is specified.
		/// </summary>
		public int GetOffsetAlignment() => UdtOffsetCalculatorFactory.GetCalculator(Plc).GetOffsetAlignment(this);

		#endregion

		#region IServiceProvider

		/// <summary>
		/// Queries whether a specified service type is supported.
		/// </summary>
		public object GetService(Type serviceType) {
			object service = null;

			// Type-info requests go to the resolved data type first. Anything unanswered falls
			// back to the context.
			if (serviceType == typeof(IDataTypeInfoService) || serviceType == typeof(IDataTypeBitInfoService)) {
				if (DataTypeInfoService is IServiceProvider) {
					service = ((IServiceProvider)DataTypeInfoService).GetService(serviceType);
				}
			}

			if ((null == service) && (null != Context)) {
				service = Context.GetService(serviceType);
			}
			return service;
		} 
		#endregion

		#region DataType

		/// <summary>
		/// Gets or sets the data type for the object.
		/// </summary>
		/// <value>The data type of the structure entry.</value>
		[DefaultValue("Int")]
		[Category("General")]
		[Range("String", "Bool", "Char", "Byte", "Int", "UInt", "Long", "ULong", "Int64", "UInt64", "Float", "Double", "Date", "DateTime", "Time", "Timer", "Enum")]
		[Description("DataType")]
		[TypeConverter("Siemens.Welrator.Hmi.Utah.Tag.DataTypeConverter, Tag.TagManagers")]
		[Editor("Siemens.Welrator.Hmi.Utah.Communication.UIStructureEntryDataTypeEditor, Communication.ConnectionSnapIn", typeof(System.Drawing.Design.UITypeEditor))]
		[RefreshProperties(RefreshProperties.All)]
		[ApplicableTypes(
		 ".Tag.HmiDataType;.Tag.HmiStructure;.Tag.HmiEnum",
		 "Siemens.Welrator.Hmi.Utah.Communication.UIStructureEntryDataTypeEditor, Communication.ConnectionSnapIn",
		 "Siemens.Welrator.Hmi.Utah.Tag.DataTypeConverter, Tag.TagManagers",
		 "", 
		 true)]
		[OpenReferenceCopy]
		public HmiObjectHandle DataType {
			get { return dataType; }
			set {
				if (false == dataType.Equals(value)) {

					// A recursive type is rejected silently, before any state or undo record
					// changes.
					if (IsRecursiveDataType(Parent, value)) {
						return;
					}
					
					// The cached type info belongs to the old type. Clearing it makes
					// DataTypeInfoService resolve the new one on next use.
					dataTypeInfoService = null;
					PrepareModification();

					HmiObjectHandle oldDataType = dataType;
					// SetReference updates the handle in place with this entry as referrer. The
					// old handle is copied first so change events still carry the previous type.
					dataType.SetReference(this, value);
					OnObjectChanged("DataType", oldDataType);

					// The follow-up work (count, length, offsets, start value) is skipped during
					// undo and redo, which restore those properties themselves.
					if (UndoOperation.InActive == UndoState) {
						DoDataTypeChanged(oldDataType, value);
					}

				}
			}
		}
		/// <summary>
		/// Validation function DataType
		/// </summary>
		/// <param name="currentValue">value to validate</param>
		public bool DataType_IsValid(HmiObjectHandle currentValue) {
			string dataTypeName = String.Empty;

			if (currentValue.GetHmiBaseObject(Context) is IDataTypeInfoService dataTypeInfoService) {
				switch (dataTypeInfoService.TypeClass) {
					#region Elementary DataTypes
					case DataTypeClass.Elementary:
					case DataTypeClass.Elementary2:
					try {
							var dataType = (InternalDataTypes)dataTypeInfoService.InternalDataType;
							switch (dataType) {
								case InternalDataTypes.Bool: dataTypeName = "Bool"; break;
								case InternalDataTypes.Char: dataTypeName = "Char"; break;
								case InternalDataTypes.Byte: dataTypeName = "Byte"; break;
								case InternalDataTypes.Int: dataTypeName = "Int"; break;
								case InternalDataTypes.UInt: dataTypeName = "UInt"; break;
								case InternalDataTypes.Long: dataTypeName = "Long"; break;
								case InternalDataTypes.ULong: dataTypeName = "ULong"; break;
								case InternalDataTypes.Float: dataTypeName = "Float"; break;
								case InternalDataTypes.Double: dataTypeName = "Double"; break;
								case InternalDataTypes.String: dataTypeName = "String"; break;
								case InternalDataTypes.WString: dataTypeName = "WString"; break;
								case InternalDataTypes.WChar: dataTypeName = "WChar"; break;
								default: dataTypeName = dataType.ToString(); break;
							}
						}
						catch (OutOfMemoryException) {
							throw;
						}
						catch (StackOverflowException) {
							throw;
						}
						catch (Exception ex) {
							ErrorService.AddMessageToLogFile(this, ex);
							dataTypeName = "???";
						}
					break;
					#endregion

					#region Structure
					case DataTypeClass.Structure: {
						dataTypeName = "Structure";
						break;
					}
					#endregion

					#region Array
					case DataTypeClass.Array: {
						dataTypeName = "Array";
						break;
					}
					#endregion

					#region Enum
					case DataTypeClass.Enum: {
						dataTypeName = "Enum";
						break;
					}
					#endregion
				}
			}

			//validating atomic allowed types (Bool,String,Char,Byte,Int,UInt,Long,ULong,Int64,UInt64,Float,Double,Date,DateTime,Time,Timer) 
			return(  dataTypeName == "String"
				  || dataTypeName == "Bool"
				  || dataTypeName == "Char"
				  || dataTypeName == "Byte"
				  || dataTypeName == "Int"
				  || dataTypeName == "UInt"
				  || dataTypeName == "Long"
				  || dataTypeName == "ULong"
				  || dataTypeName == "Int64"
				  || dataTypeName == "UInt64"
				  || dataTypeName == "Float"
				  || dataTypeName == "Double"
				  || dataTypeName == "Date"
				  || dataTypeName == "DateTime"
				  || dataTypeName == "Time"
				  || dataTypeName == "Enum" 
				  || dataTypeName == "Structure"
				  || dataTypeName == "WString" 
				  || dataTypeName == "WChar");
		}

		#endregion

		#region InitialValue

		/// <summary>
		/// Gets or sets the start value for the object.
		/// </summary>
		/// <value>The start value for the object.</value>
		[Category("BaseValues")]
		[Description("StartValue")]
		[TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.ConstValueTypeConverter, Common.Base.TypeConverters")]
		[Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.UIConstValueEditor, Startup", typeof(System.Drawing.Design.UITypeEditor))]
		public string StartValue {
			get { return startValue; }
			set {
				if ((startValue == null) || (false == startValue.Equals(value))) {
					PrepareModification();
					string oldValue = startValue;
					startValue = value;
					OnObjectChanged("StartValue", oldValue);
				}
			}
		}

		#endregion

		#region Limits

		/// <summary>
		/// Gets or sets the limit low.
		/// </summary>
		/// <value>The limit low.</value>
		[Category("Limits")]
		[Description("LimitLow")]
		[TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.TagValueTypeConverter, Common.Base.TypeConverters")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[ApplicableTypes("#DisabledSpecialApplicableType", "", "", "", true)]
		[ApplicableTypes(".Tag.HmiConstValue", "UIConstValueEditor", "", "", false, 1)]
		[Browsable(false)]
		public HmiObjectHandle LimitLow {
			get { return limitLow; }
			set {
				if (false == limitLow.Equals(value)) {
					PrepareModification();
					HmiObjectHandle oldValue = limitLow;
					limitLow.SetReference(this, value);
					OnObjectChanged("LimitLow", oldValue);
				}
			}
		}

		/// <summary>
		/// Gets or sets the limit low high.
		/// </summary>
		/// <value>The limit low high.</value>
		[NotScan]
		[Browsable(false)]
		public HmiObjectHandle LimitLowHigh {
			get { return limitLowHigh; }
			set {
				if (false == limitLowHigh.Equals(value)) {
					PrepareModification();
					HmiObjectHandle oldValue = limitLowHigh;
					limitLowHigh.SetReference(this, value);
					OnObjectChanged("LimitLowHigh", oldValue);
				}
			}
		}

		/// <summary>
		/// Gets or sets the limit high low.
		/// </summary>
		/// <value>The limit high low.</value>
		[NotScan]
		[Browsable(false)]
		public HmiObjectHandle LimitHighLow {
			get { return limitHighLow; }
			set {
				if (false == limitHighLow.Equals(value)) {
					PrepareModification();
					HmiObjectHandle oldValue = limitHighLow;
					limitHighLow.SetReference(this, value);
					OnObjectChanged("LimitHighLow", oldValue);
				}
			}
		}

		/// <summary>
		/// Gets or sets the limit high.
		/// </summary>
		/// <value>The limit high.</value>
		[Category("Limits")]
		[Description("LimitHigh")]
		[TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.TagValueTypeConverter, Common.Base.TypeConverters")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[ApplicableTypes("#DisabledSpecialApplicableType", "", "", "", true)]
		[ApplicableTypes(".Tag.HmiConstValue", "UIConstValueEditor", "", "", false, 1)]
		[Browsable(false)]
		public HmiObjectHandle LimitHigh {
			get { return limitHigh; }
			set {
				if (false == limitHigh.Equals(value)) {
					PrepareModification();
					HmiObjectHandle oldValue = limitHigh;
					limitHigh.SetReference(this, value);
					OnObjectChanged("LimitHigh", oldValue);
				}
			}
		}

		#endregion

		#region Scaling

		/// <summary>
		/// Gets or sets a value indicating whether [linear scaling].
		/// </summary>
		/// <value>
		/// <c>true</c> if [linear scaling]; otherwise, <c>false</c>.
		/// </value>
		[DefaultValue(false)]
		[Category("Scaling")]
		[Description("LinearScaling")]
		[Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.UIBooleanEditor, Startup", typeof(System.Drawing.Design.UITypeEditor))]
		[Browsable(false)]
		public bool LinearScaling {
			get { return linearScaling; }
			set {
				if (false == linearScaling.Equals(value)) {
					PrepareModification();
					bool oldValue = linearScaling;
					linearScaling = value;
					OnObjectChanged("LinearScaling", oldValue);
				}
			}
		}

		/// <summary>
		/// Gets or sets the scaling os low.
		/// </summary>
		/// <value>The scaling os low.</value>
		[DefaultValue(0.0)]
		[Category("Scaling")]
		[Description("ScalingOSLow")]
		[Browsable(false)]
		public double ScalingOSLow {
			get { return scalingOSLow; }
			set {
				if (false == scalingOSLow.Equals(value)) {
					PrepareModification();
					double oldValue = scalingOSLow;
					scalingOSLow = value;
					OnObjectChanged("ScalingOSLow", oldValue);
				}
			}
		}

		/// <summary>
		/// Gets or sets the scaling os high.
		/// </summary>
		/// <value>The scaling os high.</value>
		[DefaultValue(100.0)]
		[Category("Scaling")]
		[Description("ScalingOSHigh")]
		[Browsable(false)]
		public double ScalingOSHigh {
			get { return scalingOSHigh; }
			set {
				if (false == scalingOSHigh.Equals(value)) {
					PrepareModification();
					double oldValue = scalingOSHigh;
					scalingOSHigh = value;
					OnObjectChanged("ScalingOSHigh", oldValue);
				}
			}
		}

		/// <summary>
		/// Gets or sets the scaling as low.
		/// </summary>
		/// <value>The scaling as low.</value>
		[DefaultValue(0.0)]
		[Category("Scaling")]
		[Description("ScalingASLow")]
		[Browsable(false)]
		public double ScalingASLow {
			get { return scalingASLow; }
			set {
				if (false == scalingASLow.Equals(value)) {
					PrepareModification();
					double oldValue = scalingASLow;
					scalingASLow = value;
					OnObjectChanged("ScalingASLow", oldValue);
				}
			}
		}

		/// <summary>
		/// Gets or sets the scaling as high.
		/// </summary>
		/// <value>The scaling as high.</value>
		[DefaultValue(10.0)]
		[Category("Scaling")]
		[Description("ScalingASHigh")]
		[Browsable(false)]
		public double ScalingASHigh {
			get { return scalingASHigh; }
			set {
				if (false == scalingASHigh.Equals(value)) {
					PrepareModification();
					double oldValue = scalingASHigh;
					scalingASHigh = value;
					OnObjectChanged("ScalingASHigh", oldValue);
				}
			}
		}
		#endregion

		#region Length
		/// <summary>
		/// Gets or sets the length for the object.
		/// </summary>
		/// <value>The length for the object.</value>
		[DefaultValue(10)]
		[Category("General")]
		[Description("Length")]
		public int Length {
			get { return length; }
			set {
				if (false == length.Equals(value)) {
					PrepareModification();
					// The flag marks a user length edit, so the count-based length calculation
					// leaves the value as typed.
					isLengthChanging = true;
					int oldValue = length;
					length = value;
					
					if (UndoOperation.InActive == UndoState) {
						DoLengthChanged(oldValue, value);
					}

					OnObjectChanged("Length", oldValue);
					isLengthChanging = false;
				}
			}
		}

		#endregion

		#region Undo

		/// <summary>
		/// Determines the type of job processing.
		/// </summary>
		/// <remarks>
		/// The UndoState is only relevant if Undo is used, otherwise it should be always <see cref="UndoOperation.InActive"/>.
		/// </remarks>
		[NotScan()]
		[Browsable(false)]
		public UndoOperation UndoState { get; set; }

		#endregion

		#region IComparable

		int IComparable.CompareTo(object x) {
			// Objects that are not entries become null and compare as smaller.
			HmiStructureEntry entry = x as HmiStructureEntry;
			return CompareTo(entry);
		}

		/// <summary>
		/// Compares the current object with another object of the same type.
		/// </summary>
		public int CompareTo(HmiStructureEntry x) {
			// Entries sort by byte offset, then by bit offset. A null or non-entry argument sorts
			// before this entry.
			int compareTo = 1;

			if (x != null) {
				compareTo = structOffset.CompareTo(x.structOffset);
				if (compareTo == 0) {
					compareTo = structBitOffset.CompareTo(x.structBitOffset);
				}
			}

			return compareTo;
		}

		#endregion

		#region OnObjectChanged

		protected override void DoOnChildObjectChanged(object child, ObjectChangedEventArgs args, int pendingNotifications) {
			// This is a re-entrancy guard. Handling a child change raises further change events,
			// and those must not be handled again in the same call.
			if (inReferredObjectChanged) {
				return;
			}
			inReferredObjectChanged = true;
			try {
				if ((child is IHmiObject hmiChild) && TypeResolver.IsConstValue(hmiChild.HmiType)) {
					HandleConstValueChanged(hmiChild, args, pendingNotifications);
				}
			}
			finally {
				// The flag is reset in finally, so an exception does not leave notifications
				// suppressed.
				inReferredObjectChanged = false;
			}
		}

		/// <summary>
		/// Handles const value changes.
		/// </summary>
		private void HandleConstValueChanged(IHmiObject sender, ObjectChangedEventArgs args, int pendingNotifications) {
			// Only changes to a constant's InternalValue matter. They are reported as a validation
			// change on the limit property holding that constant.
			if ((args != null) && ("InternalValue" == args.PropertyName)) {
				string which = string.Empty;
				HmiObjectHandle handle = sender.Handle;
				// An empty handle would equal every empty limit, so it is skipped.
				if (!handle.IsEmpty) {
					if (handle.Equals(LimitLow)) {
						which = "LimitLow";
					}
					else if (handle.Equals(LimitLowHigh)) {
						which = "LimitLowHigh";
					}
					else if (handle.Equals(LimitHighLow)) {
						which = "LimitHighLow";
					}
					else if (handle.Equals(LimitHigh)) {
						which = "LimitHigh";
					}

					if (!string.IsNullOrEmpty(which)) {
						OnObjectChanged(AffectedCategories.Validation, which, handle);
					}
				}
			}
		}

		/// <summary>
		/// Public version of protected method OnObjectChanged.
		/// </summary>
		public void BaseOnObjectChanged(AffectedCategories affectedCategory, string propertyName, object oldValue) {
			OnObjectChanged(affectedCategory, propertyName, oldValue);
		}

		#endregion

		#region Persistence

		/// <summary>
		/// Called by the Manager after the object has been created in case there is nothing to load for the object.
		/// </summary>
		public override void ObjectCreated() {
			base.ObjectCreated();
			if (!Prototype) {
				IHmiStructure parent = Parent.GetHmiBaseObject(Context) as IHmiStructure;
				// The parent structure is told about new real entries, not about prototypes.
				parent?.DoOnChildObjectCreated(this);
			}
		}

		#endregion

		#region Helper methods

		/// <summary>
		/// Checks whether limit values are permitted for the specified data type.
		/// </summary>
		/// <param name="dataTypeInfoService">Metadata for the current member</param>
		protected virtual bool IsLimitAllowed(IDataTypeInfoService dataTypeInfoService) {
			bool isLimitAllowed = false;
			if (dataTypeInfoService != null) {
				var dt = (InternalDataTypes)dataTypeInfoService.InternalDataType;
				// This reads as Char..Double inclusive, or Int64, UInt64 or Timer. Every other
				// type, and a missing type info, allows no limits.
				if (dt is >= InternalDataTypes.Char and <= InternalDataTypes.Double or InternalDataTypes.Int64 or InternalDataTypes.UInt64 or InternalDataTypes.Timer) {
					isLimitAllowed = true;
				}
				else {
					isLimitAllowed = false;
				}
			}
			return isLimitAllowed;
		}

		/// <summary>
		/// Checks whether scaling is permitted for the specified data type.
		/// </summary>
		/// <param name="dataTypeInfoService">Metadata for the current member</param>
		protected virtual bool IsScalingAllowed(IDataTypeInfoService dataTypeInfoService) {
			bool isScalingAllowed = false;
			if (dataTypeInfoService != null) {
				var dt = (InternalDataTypes)dataTypeInfoService.InternalDataType;
				if (dt is >= InternalDataTypes.Char and <= InternalDataTypes.Double or InternalDataTypes.Int64 or InternalDataTypes.UInt64 or InternalDataTypes.Timer) {
					// Scaling uses the same type set as limits, but is never allowed for the
					// internal AsId.
					isScalingAllowed = DataTypeConstants.InternalAsId != dataTypeInfoService.AsId;
				}
				else {
					isScalingAllowed = false;
				}
			}
			return isScalingAllowed;
		}

		/// <summary>
		/// Get target plc id
		/// </summary>
		[NotScan()]
		[Browsable(false)]
		public string Plc => DataTypeInfoService?.AsId;

		/// <summary>
		/// Gets or sets the data type info service.
		/// </summary>
		[NotScan()]
		[Browsable(false)]
		public IDataTypeInfoService DataTypeInfoService {
			get {
				 // Resolution is lazy and cached. Only an IHmiDataType yields a service, so enums
				 // and structures leave this null and the lookup repeats on each access.
				 if (dataTypeInfoService == null && dataType != HmiObjectHandle.Empty) {
					IHmiObject hmDataTypeInfo = dataType.GetHmiObject(Context);
					if (hmDataTypeInfo != null) {
						// consider only the IHmiDataType, because for IHmiEnum's case, 
						// now Enum's GetArrayProxy override method does not support sub type
						if (null != hmDataTypeInfo.BaseHmiObject && hmDataTypeInfo.BaseHmiObject is IHmiDataType hmiDataType) {
							dataTypeInfoService = hmiDataType.GetArrayProxy(this) as IServiceProvider;
						}
					}
				}
				return dataTypeInfoService as IDataTypeInfoService;
			}
			set {
				// A value that is not an IServiceProvider is stored as null.
				dataTypeInfoService = value as IServiceProvider;
			}
		}

		/// <summary>Gets scaling constraints</summary>
		protected static IUserInputConstraints ScalingConstraints {
			get {
				if (scalingConstraints == null) {
					// Scaling values are doubles but must fit in a float.
					scalingConstraints = new ConstantUserInputConstraints(typeof(double), (double)float.MinValue, (double)float.MaxValue);
				}
				return scalingConstraints;
			}
		}

		/// <summary>Gets the array count constraints</summary>
		protected static IUserInputConstraints ArrayCountConstraints {
			get {
				if (arrayCountConstraints == null) {
					// This is the same 1..5000 range enforced by DoArrayCountChanging and the
					// ArrayCount validation.
					arrayCountConstraints = new ConstantUserInputConstraints(typeof(int), 1, 5000);
				}
				return arrayCountConstraints;
			}
		}

		/// <summary>Gets the struct offset constraints</summary>
		protected static IUserInputConstraints StructOffsetConstraints {
			get {
				if (structOffsetConstraints == null) {
					structOffsetConstraints = new ConstantUserInputConstraints(typeof(int), (int)0, UInt16.MaxValue);
				}
				return structOffsetConstraints;
			}
		}

		/// <summary>Gets the struct bit offset constraints</summary>
		protected static IUserInputConstraints StructBitOffsetConstraints {
			get {
				if (structBitOffsetConstraints == null) {
					structBitOffsetConstraints = new ConstantUserInputConstraints(typeof(int), (int)0, UInt16.MaxValue);
				}
				return structBitOffsetConstraints;
			}
		}

		/// <summary>Gets the length constraints</summary>
		protected static IUserInputConstraints LengthConstraints {
			get {
				if (lengthConstraints == null) {
					lengthConstraints = new ConstantUserInputConstraints(typeof(int), 1, (int)UInt16.MaxValue);
				}
				return lengthConstraints;
			}
		}

		/// <summary>
		/// Determines new ArrayCount value. If it is wrong - corresponding default value will be returned.
		/// </summary>
		/// <param name="oldArrayCount"> Old ArrayCount</param>
		/// <returns>New array count if end user input is valid, otherwise old array count</returns>
		private int DoArrayCountChanging(int oldArrayCount) {
			int newArrayCount = oldArrayCount;
			// Out-of-range counts are clamped, not rejected. For example, 0 becomes 1 and 6000
			// becomes 5000.
			if (newArrayCount < 1) {
				newArrayCount = 1;
			}
			else {
				int maxCount = 5000;
				if (newArrayCount > maxCount) {
					newArrayCount = maxCount;
				}
			}
			return newArrayCount;
		}

		/// <summary>
		/// Called when the array count of the HmiStructureEntry has finally been set.
		/// </summary>
		/// <param name="oldArrayCount">the previous value of the ArrayCount</param>
		/// <param name="newArrayCount">the new value of the ArrayCount</param>
		private void DoArrayCountChanged(int oldArrayCount, int newArrayCount) {
			// Setting Length first runs its own neighbour adjustment. The two calls after it then
			// align this entry to the previous one and push the following entry. Keep Length
			// before the offsets so they are computed from the new size.
			Length = AdjustLengthBasedOnArrayCount(oldArrayCount, newArrayCount, length);
			AdjustOnPrevOffset();
			AdjustSubsequentOffset();
		}


		/// <summary>
		/// Called when the data type of the the HmiStructureEntry has finally been set.
		/// </summary>
		/// <param name="oldDataType"> previous value of the data type</param>
		/// <param name="newDataType"> the new value of the data type</param>
		/// <remarks>
		/// <para> It is assumed in this method that the new data type value is validated from outside. </para>
		/// </remarks>
		private void DoDataTypeChanged(HmiObjectHandle oldDataType, HmiObjectHandle newDataType) {

			IServiceProvider hmiDataType = (newDataType.GetHmiObject(Context)) as IServiceProvider;
			if (hmiDataType != null) {
				IDataTypeInfoService dataTypeInfoService = hmiDataType.GetService(typeof(IDataTypeInfoService)) as IDataTypeInfoService;
				if (dataTypeInfoService != null) {

					if (dataTypeInfoService.InternalDataType == (int)InternalDataTypes.String
						||
						dataTypeInfoService.InternalDataType == (int)InternalDataTypes.WString) {
						// Array Count should be set to some valid default value
						ArrayCount = 1;
					}
					int newLength = 0;
					#region Calculate new length

					var dataType = (InternalDataTypes)dataTypeInfoService.InternalDataType;
					int defaultLength;
					switch (dataType) {
						#region String
						case InternalDataTypes.String:
						case InternalDataTypes.WString:
						case InternalDataTypes.StringChar:
						int minLength = 1;
						int byteCount = dataTypeInfoService.ByteCount;
						const int MaxLength = 65535;
						defaultLength = 10;
						// The byte count is capped at 65535 for every AsId here. AdjustLength caps
						// it only for the internal one.
						if (MaxLength < byteCount) {
							byteCount = MaxLength;
						}

						IHmiObject sourceDevice = Proxy;
						// A non-external string takes its default length from the device proxy
						// when it reports one. Failures are logged and leave the default of 10.
						if (false == dataTypeInfoService.IsExternalStringType()) {
							if (sourceDevice is IHmiDeviceProxy) {
								try {
									PropertyResults pr;
									int dl = (int)((IHmiDeviceProxy)sourceDevice).GetDefaultValue("Length", out pr);
									if (PropertyResults.Success == pr) {
										defaultLength = dl;
									}
								}
								catch (OutOfMemoryException) {
									throw;
								}
								catch (StackOverflowException) {
									throw;
								}
								catch (SystemException ex) {
									ErrorService.AddMessageToLogFile(this, ex);
								}
							}
						}
						else {
							// External string types default to 254 bytes.
							defaultLength = 254;
						}

						// A default outside 1..byteCount is replaced by the full byte count. For
						// example, a default of 254 with a type of 82 bytes gives 82.
						if ((defaultLength < minLength) || (byteCount < defaultLength)) {
							defaultLength = byteCount;
						}

						break;
						#endregion

						#region Other
						default:
							defaultLength = dataTypeInfoService.ByteCount;
						break;
						#endregion
					}
					// Set new Length for the DataType  
					Length = defaultLength * arrayCount;
					newLength = defaultLength;
					#endregion

					AdjustOnPrevOffset();
					// align HMI structure
					if (newDataType.GetHmiObject(Context) is IHmiStructure structure) {
						structure.AdjustOffsetAlignment();
					}
					// adjust StructOffSet and StructBitOffset if dataTypes are bit types
					if ((structBitOffset > 0 && newLength > 0) || (dataTypeInfoService.ByteCount > 1 && structOffset % 2 != 0)) {
						AdjustOffset(structOffset, structBitOffset);
					}
					else {
						// adjust StructOffSet and StructBitOffset if old dataType is not valid
						var oldDataTypeInfo = (oldDataType.GetHmiObject(Context)) as IServiceProvider;
						if (oldDataTypeInfo != null) {
							var value = oldDataTypeInfo.GetService(typeof(IDataTypeInfoService)) as IDataTypeInfoService;
							if (value != null) {
								AdjustOnPrevOffset();
								AdjustSubsequentOffset();
							}
						}
					}
				
					string initialValue = StartValue != null ? StartValue : string.Empty;
					switch ((InternalDataTypes)dataTypeInfoService.InternalDataType) {
						case InternalDataTypes.String:
						case InternalDataTypes.WString:
						case InternalDataTypes.StringChar:
							// Special case: String must always have start value ""
							StartValue = string.Empty;
							break;
						case InternalDataTypes.Date:
						case InternalDataTypes.DateTime:
						case InternalDataTypes.Time:
							// A start value that does not parse under the invariant culture is
							// replaced by a fixed invariant date and time. A parsable one is kept.
							if (false == DateTime.TryParse(initialValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out _)) {
								StartValue = DateTime.Parse("01.01.2000 12:00:00", CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);							
							}
							break;
						default: {
							// Other types keep an empty start value, or one the new type accepts.
							// Anything else is cleared.
							if (!string.IsNullOrEmpty(initialValue) && !dataTypeInfoService.ValidateValue(initialValue)) {
								// the initial value is invalid and will be reseted
								StartValue = string.Empty;
							}
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Called when the length of the the HmiStructureEntry has finally been set.
		/// </summary>
		/// <param name="oldLength"> the previous value of the length</param>
		/// <param name="newLength"> the new value of the length</param>
		/// <remarks>
		/// Length property has been set from outside (either by the user or by import or by
		/// undo/redo operations) and it is assumed to be fairly validated.
		/// .</remarks>
		private void DoLengthChanged(int oldLength, int newLength) {
			AdjustOnPrevOffset();
			AdjustSubsequentOffset();
		}

		/// <summary>
		/// Called when the section of the HmiStructureEntry has finally been set.
		/// </summary>
		/// <param name="oldSection">the previous value of the Section</param>
		/// <param name="newSection">the new value of the Section</param>
		/// <remarks>
		/// Section has been either set by the user  
		/// or by Import. When Import is done, for a Segment Transfer FB, after all
		/// the Tags of Section n are imported only then Tags of Section n+1 are imported,
		/// so Offset Adjustment takes it into account that Section n+1 Tags come after Section n.
		/// .</remarks>
		private void DoSectionChanged(string oldSection, string newSection) {
			AdjustOnPrevOffset();
			AdjustSubsequentOffset();
		}

		/// <summary>
		/// Called when the StructBitOffset of the the HmiStructureEntry has finally been set.
		/// </summary>
		/// <param name="oldBitOffset">the previous value of the StructBitOffset</param>
		/// <param name="newBitOffset">the new value of the StructBitOffset</param>
		/// <remarks>
		/// StructBitOffset has been set. Even though it can be set from the user interface,
		/// we are not bothered just because the user might have destroyed the sequence.
		/// Here we continue, then, to adjust the sequence starting from this StructEntry.
		/// </remarks>
		private void DoStructBitOffsetChanged(int oldBitOffset, int newBitOffset) {
			AdjustOnPrevOffset();
			AdjustSubsequentOffset();
		}

		/// <summary>
		/// Called when the StructOffset of the the HmiStructureEntry has finally been set.
		/// </summary>
		/// <param name="oldOffset">the previous value of the StructOffset</param>
		/// <param name="newOffset">the new value of the StructOffset</param>
		/// <remarks>
		/// <para>
		/// Be able to undo and redo the structure offset changes properly, it is important to do the adjustment only when there
		/// is no undo/redo occuring. This is ensured by the two conditions in the setter (which considers user modifications only).
		/// </para> 
		/// <para>
		/// Hence, it is assumed in this method that the value of StructOffset was validated before it was set and comes from
		/// user interaction. It is only based on this that we do the following adjustment. However, the user can destroy the 
		/// sequence and we are not bothered. We continue only with the offset adjust sequence starting from this entry.
		/// </para>
		/// </remarks>
		private void DoStructOffsetChanged(int oldOffset, int newOffset) {
			AdjustOnPrevOffset();
			AdjustSubsequentOffset();
		}

		/// <summary>
		/// Adjust the StructOffset and StructBitOffset on all the NextItems
		/// </summary>
		public void AdjustSubsequentOffset() {
			var memberSelector = ParentSelector.Create(Parent, "StructIndex ASC");
			memberSelector.AddFilter(new StructIndexFilter(structIndex, CompareOperator.GreaterThan));
			// Only the single next member by StructIndex is loaded. The rest of the chain moves
			// because that member's offset setters trigger its own subsequent adjustment.
			var structureEntries = DAHelper.LoadObjects(Manager, memberSelector, 1, true);
			if (structureEntries != null && structureEntries.Count > 0) {
				var nextItem = structureEntries[0] as HmiStructureEntry;
				if (nextItem != null) {
					(int x, int y) = UdtOffsetCalculatorFactory.GetCalculator(Plc).CalculateTargetOffsetFromBase(this, nextItem);
					nextItem.AdjustOffset(x, y);
				}
			}
		}

		private object GetProxyProperty(string propertyName) {
			PropertyResults pr = PropertyResults.NotFound;
			if (Proxy is IPropertyAccess _proxy) {
				object retVal = _proxy.GetProperty(propertyName, out pr);
				if (PropertyResults.Success == pr) {
					return retVal;
				}
			}
			// When the proxy does not answer, the value comes from this entry's own property
			// access.
			return ((IPropertyAccess)this)[propertyName];
		}

		/// <summary>
		/// In the context of a change of the array count, this calculator should be used instead of <see cref="AdjustLength"/>.
		/// </summary>
		private int AdjustLengthBasedOnArrayCount(int oldArrayCount, int newArrayCount, int oldLength) {
			IDataTypeInfoService dataTypeInfoService = DataTypeInfoService;
			if (dataTypeInfoService != null) {
				var dataType = (InternalDataTypes)dataTypeInfoService.InternalDataType;
				switch (dataType) {

					#region String
					case InternalDataTypes.String:
					case InternalDataTypes.WString:
					case InternalDataTypes.StringChar:
						// Validate if the length is valid when ArrayCount is changed

						int minLength = 1;
						int byteCount = dataTypeInfoService.ByteCount;
						const int MaxLength = 65535;
						// The upper bound grows with the element count. For example, 3 elements
						// allow 3 * 65535 = 196605 bytes.
						int maxLength = MaxLength * newArrayCount;

						if (byteCount > maxLength) {
							byteCount = maxLength;
						}

						// For the internal AsId the total is only clamped into 1..byteCount and
						// then handed to AdjustLength below, which multiplies by the count.
						if (dataTypeInfoService.AsId.Equals(DataTypeConstants.InternalAsId)) {
							if (length < minLength || length > byteCount) {
								length = byteCount;
							}
							break;
						}

						// The two flags tell apart a length that is being scaled by a count change
						// from a length the user typed. A typed length is returned unchanged.
						if (isArrayCountChanging && !isLengthChanging) {
							// The per-element length is taken from the current total and then
							// multiplied by the new count. For example, length 20 with the count
							// going from 2 to 5 gives 20 / 2 * 5 = 50. Integer division drops any
							// remainder first, so 21 / 2 * 5 is also 50. This only runs when the
							// count, not the length, is being edited.
							return length / oldArrayCount * newArrayCount;
						}

						return length;
						#endregion
				}
			}
			return AdjustLength(oldLength);
		}

		/// <summary>
		/// Check all Referenced DataTypes for a reference to the DataType
		/// </summary>
		/// <param name="structure">New DataType</param>
		/// <param name="stack">Stack with all the InBetweens objects</param>
		private bool IterateForwardStructure(HmiObjectHandle structure, ref HashSet<HmiObjectHandle> stack) {
			bool isInvalid = false;
			if (structure != HmiObjectHandle.Empty) {
				// The set holds the current path only. Meeting a handle already on it means a
				// cycle.
				if (stack.Contains(structure)) {
					isInvalid = true;
				}
				else {
					var memberSelector = ParentSelector.Create(structure, "StructIndex ASC");
					IList structureEntries = DAHelper.LoadObjects(Manager, memberSelector, true);
					if (null != structureEntries && structureEntries.Count > 0) {
						// The handle is added only when the structure has members. An empty
						// structure cannot close a cycle.
						stack.Add(structure);
						foreach (IHmiStructureEntry item in structureEntries) {
							if (TypeResolver.IsStructure(item.DataType.HmiType)) {
								isInvalid = IterateForwardStructure(item.DataType, ref stack);
								if (isInvalid) {
									break;
								}
							}
						}
						// The handle is removed on the way back. Two members sharing the same
						// nested type, without a cycle, are then not reported.
						stack.Remove(structure);
					}
				}
			}
			return isInvalid;
		}

		/// <summary>
		/// Backwards search from structure element up the UDT structure tree.
		/// </summary>
		private bool IterateBackwardStructure(HmiObjectHandle structure, ref HashSet<HmiObjectHandle> stack) {
			bool isInvalid = false;
			if (structure != HmiObjectHandle.Empty) {
				if (stack.Contains(structure)) {
					isInvalid = true;
				}
				else {
					// Referencing entries are structure members whose DataType points at this
					// structure. Members of the owning structure itself are skipped.
					var items = ((IHmiObjectReferencesEx)structure.GetHmiBaseObject((IHmiObjects)(((IInternalContext)manager).ManagerHost[TypeResolver.Structure] as HmiObjectManager)).BackReferences)
						.GetReferencingObjects(TypeResolver.StructureEntry.FullName)
						.Cast<HmiStructureEntry>()
						.Where(obj => obj.Parent.Id != Parent.Id && !obj.Deleted)
						.ToList();

					if (items is { Count: > 0 }) {
						stack.Add(structure);
						foreach (var item in items) {
							if (item.Parent.GetHmiBaseObject(((IInternalContext)manager).Context) is IHmiStructure parent) {
								isInvalid = IterateBackwardStructure(parent.Handle, ref stack);
								if (isInvalid) {
									break;
								}
							}
						}
					}
					// The handle is removed after all referencing parents are visited, so only the
					// current upward path counts as a cycle.
					stack.Remove(structure);
				}
			}

			return isInvalid;
		}

		/// <summary>
		/// Calculate back references for a given structure
		/// </summary>
		private List<List<IHmiStructure>> CalculateBackReferences(IHmiStructure startStructure) {
			var visited = new HashSet<IHmiStructure>();
			var references = new List<List<IHmiStructure>>();

			// Breadth-first walk over the containing structures. Each path runs from the start
			// structure outward, and every structure is recorded once through the shortest path
			// found first.
			void NestingStructureCheckBFS(IHmiStructure structure) {
				var queue = new Queue<List<IHmiStructure>>();
				queue.Enqueue(new List<IHmiStructure> { structure });

				while (queue.Count > 0) {
					var currentPath = queue.Dequeue();
					var currentStructure = currentPath.Last();

					// The visited check stops the walk from looping when structures refer to each
					// other.
					if (currentStructure != null && !visited.Contains(currentStructure)) {
						visited.Add(currentStructure);
						references.Add(new List<IHmiStructure>(currentPath));

						var matches = ((IHmiObjectReferencesEx)currentStructure.BackReferences)
							.GetReferencingObjects(TypeResolver.StructureEntry.FullName)
							.Cast<HmiStructureEntry>()
							.Where(entry => !entry.Deleted)
							.ToList();

						foreach (var match in matches) {
							if (match.Parent.GetHmiBaseObject(Context) is IHmiStructure parent) {
								var newPath = new List<IHmiStructure>(currentPath);
								newPath.Add(parent);
								queue.Enqueue(newPath);
							}
						}
					}
				}
			}

			NestingStructureCheckBFS(startStructure);
			return references;
		}

		/// <summary>
		/// Calculate forward references for a given structure
		/// </summary>
		private List<List<IHmiStructure>> CalculateForwardReferences(IHmiStructure start) {
			var template = new List<IHmiStructure>();
			return GetNestedReferences(start, template);
		}

		private List<List<IHmiStructure>> GetNestedReferences(IHmiStructure udt, List<IHmiStructure> template) {
			var references = new List<List<IHmiStructure>>();

			foreach (IHmiStructureEntry obj in ((IHmiStructureInternal)udt).StructureEntries) {
				if (obj.DataType.GetHmiBaseObject(Context) is IHmiStructure dataType) {
					var newTemplate = template.ToList();

					// At the top level the path starts with the structure itself, so each recorded
					// path is a full chain such as [A, B], then [A, B, C].
					if (template.Count == 0) {
						newTemplate = new List<IHmiStructure> { udt, dataType };
					} else {
						newTemplate.Add(dataType);
					}
					references.Add(newTemplate);

					// Recursively get nested references
					var nestedReferences = GetNestedReferences(dataType, newTemplate);
					references.AddRange(nestedReferences);
				}
			}
			return references;
		}

		#endregion

		#region IPersistObject Member
		/// <summary>
		/// Gets the data to persist.
		/// </summary>
		[NotScan()]
		[Browsable(false)]
		public override IHmiPersistObject Properties {
			get {
				IHmiPersistObject properties = base.Properties;
				// The keys must match those read in the setter below. Renaming one loses that
				// value on reload.
				properties["Comment"] = comment;
				properties["DataType"] = dataType;
				properties["LimitLow"] = limitLow;
				properties["LimitLowHigh"] = limitLowHigh;
				properties["LimitHighLow"] = limitHighLow;
				properties["LimitHigh"] = limitHigh;
				properties["StructIndex"] = structIndex;
				properties["StructOffset"] = structOffset;
				properties["StructBitOffset"] = structBitOffset;
				properties["ArrayCount"] = arrayCount;
				properties["Length"] = length;
				properties["ScalingOSHigh"] = scalingOSHigh;
				properties["ScalingOSLow"] = scalingOSLow;
				properties["ScalingASHigh"] = scalingASHigh;
				properties["ScalingASLow"] = scalingASLow;
				properties["StartValue"] = startValue;
				properties["LinearScaling"] = linearScaling;
				properties["LocalId"] = localId;
				properties["Section"] = section;
				return properties;
			}
			set {
				// The base properties are restored first. Fields are assigned directly, so no
				// change events, offset adjustment or undo recording happen on load.
				base.Properties = value;
				comment = (string)value["Comment"];
				dataType = (HmiObjectHandle)value["DataType"];
				limitLow = (HmiObjectHandle)value["LimitLow"];
				limitLowHigh = (HmiObjectHandle)value["LimitLowHigh"];
				limitHighLow = (HmiObjectHandle)value["LimitHighLow"];
				limitHigh = (HmiObjectHandle)value["LimitHigh"];
				structIndex = (int)value["StructIndex"];
				structOffset = (int)value["StructOffset"];
				structBitOffset = (int)value["StructBitOffset"];
				arrayCount = (int)value["ArrayCount"];
				length = (int)value["Length"];
				scalingOSHigh = (double)value["ScalingOSHigh"];
				scalingOSLow = (double)value["ScalingOSLow"];
				scalingASHigh = (double)value["ScalingASHigh"];
				scalingASLow = (double)value["ScalingASLow"];
				startValue = (string)value["StartValue"];
				linearScaling = (bool)value["LinearScaling"];
				localId = (uint)value["LocalId"];
				section = (string)value["Section"];
				// Called after every known key has been read.
				value.FreeAdditionalProperties();
			}
		}
		#endregion

		#region IHmiTagProps

		/// <summary>
		/// Determines whether the specified property is readonly.
		/// </summary>
		/// <param name="propertyName"></param>
		/// <returns><c>True</c> if readonly, otherwise <c>false</c>.</returns>
		protected override bool DoIsReadonly(string propertyName) {
			bool isReadonly = false;
			var udt = Parent.GetHmiBaseObject(Context) as IHmiStructure;
			if (udt != null) {
				// Members of system-defined, symbolic-access or function-block structures are
				// read-only in every property.
				if (udt.IsPLCSysDefined || udt.IsSymbolicAccess || udt.IsFunctionBlockDefined) {
					return true;
				}
			}
			isReadonly = base.DoIsReadonly(propertyName);

			// ReSharper disable once InvertIf
			if (!isReadonly && !string.IsNullOrEmpty(propertyName)) {
				switch (propertyName) {
					case "ArrayCount":
						// Internal strings keep a count of 1. External strings may be arrays like
						// other types.
						isReadonly = (DataTypeInfoService.InternalDataType == (int)InternalDataTypes.String || DataTypeInfoService.InternalDataType == (int)InternalDataTypes.WString)
							&& !DataTypeInfoService.IsExternalStringType(); // If it's external string let it work like other array types.
						break;

					case "LinearScaling":
						isReadonly = DataType.IsEmpty;
						if (isReadonly) {
							break;
						}
						isReadonly = !IsScalingAllowed(DataTypeInfoService);
						break;

					case "ScalingASHigh":
					case "ScalingOSHigh":
					case "ScalingASLow":
					case "ScalingOSLow":
						// Scaling values can be edited only while LinearScaling is on and the type
						// allows scaling.
						isReadonly = DataType.IsEmpty || !LinearScaling;
						if (isReadonly) {
							break;
						}
						isReadonly = !IsScalingAllowed(DataTypeInfoService);
						break;

					case "LimitLowHigh":
					case "LimitHighLow":
					case "LimitLow":
					case "LimitHigh":
						isReadonly = DataType.IsEmpty;
						if (isReadonly) {
							break;
						}
						isReadonly = !IsLimitAllowed(DataTypeInfoService);
						break;

					case "StartValue":
						isReadonly = DataType.IsEmpty;
						if (isReadonly) {
							break;
						}
						IDataTypeInfoService startValueTypeInfo = DataTypeInfoService;
						if (startValueTypeInfo == null) {
							isReadonly = true;
							break;
						}
							switch ((InternalDataTypes)startValueTypeInfo.InternalDataType) {
								case InternalDataTypes.Bool:
								case InternalDataTypes.Char:
								case InternalDataTypes.Byte:
								case InternalDataTypes.Int:
								case InternalDataTypes.UInt:
								case InternalDataTypes.Long:
								case InternalDataTypes.ULong:
								case InternalDataTypes.Float:
								case InternalDataTypes.Double:
								case InternalDataTypes.Int64:
								case InternalDataTypes.UInt64:
								case InternalDataTypes.Date:
								case InternalDataTypes.DateTime:
								case InternalDataTypes.Time:
								case InternalDataTypes.Timer:
									isReadonly = false;
									break;
								default:
									isReadonly = true;
									break;
							}
						break;

					case "Length":
						isReadonly = DataType.IsEmpty;
						if (isReadonly) {
							break;
						}
						IDataTypeInfoService lengthTypeInfo = DataTypeInfoService;
						if (lengthTypeInfo == null) {
							// Without type info the length stays editable.
							break;
						}
						switch ((InternalDataTypes)lengthTypeInfo.InternalDataType) {
							case InternalDataTypes.String:
							case InternalDataTypes.WString:
							case InternalDataTypes.StringChar:
								isReadonly = false;
								break;
							default:
								isReadonly = true;
								break;
						}
						break;

					case "StructBitOffset":
						// Offsets are always computed and never edited directly.
						isReadonly = true;
						break;
					case "StructOffset":
						isReadonly = true;
						break;
				}
				// Arrays with more than one element do not support limits or scaling.
				if (!isReadonly && ArrayCount > 1) {
					isReadonly = arrayInvalidProperties.Contains(propertyName);
				}
			
			}

			return isReadonly;
		}

		/// <summary>
		/// Validate the value of a given property.
		/// </summary>
		/// <remarks>
		/// Takes the agreed set of contexts needed to provide detailed validation information if <code>DataAndObjectModelConsistency</code> is set.
		/// Overrides base DoIsValid.
		/// </remarks>
		protected override bool DoIsValid(string propertyName, object valueToValidate, out MultiLanguageStringData invalidReason, ValidationScenario reason) {
			bool isValid = base.DoIsValid(propertyName, valueToValidate, out invalidReason, reason);

			HmiObjectHandle objHandle = HmiObjectHandle.Empty;
			IHmiObject hmiObject = null;
			var invalidReasonID = StructureEntryInvalidReason.Unset;
			object[] invalidReasonArgs = null;
			if (isValid && (valueToValidate is HmiObjectHandle)) {
				objHandle = (HmiObjectHandle)valueToValidate;
				//limit and structoffset and length and Initial Value can be null if string
				if (!objHandle.IsEmpty) {
					//self reference not allowed
					if (objHandle == Handle) {
						isValid = false;
						invalidReasonID = StructureEntryInvalidReason.HandleCannotBeSelf;
					}
					else {
						//examine the reference is still alive
						hmiObject = objHandle.GetHmiObject(Context);
						if (hmiObject is IHmiObjectState) {
							isValid = !((IHmiObjectState)hmiObject).Deleted && !((IHmiObjectState)hmiObject).Destroyed;
							invalidReasonID = StructureEntryInvalidReason.Exist;
						}
					}
				}
			}

			if (isValid && !String.IsNullOrEmpty(propertyName)) {
				switch (propertyName) {
					case "LimitLow":
					case "LimitLowHigh":
					case "LimitHighLow":
					case "LimitHigh":
						// A limit may be empty or a constant. Any other referenced object is
						// rejected.
						isValid = (objHandle.IsEmpty || TypeResolver.IsConstValue(objHandle.HmiType));
						invalidReasonID = StructureEntryInvalidReason.InvalidTypeCheck;
						if (isValid && TypeResolver.IsConstValue(objHandle.HmiType)) {
							// Validate value.
							if (hmiObject != null && hmiObject.BaseHmiObject is IHmiConstValue constValue) {
								string constValueValue = constValue.InternalValue;
								if (!string.IsNullOrEmpty(constValueValue) && DataTypeInfoService != null) {
									isValid = DataTypeInfoService.ValidateValue(constValueValue);
									invalidReasonID = StructureEntryInvalidReason.InvalidValue;
									if (isValid) {
										// Compare to respective other limit value
										HmiObjectHandle otherLimitObjHandle = HmiObjectHandle.Empty;
										bool changeSign = false;

										switch (propertyName) {
											case "LimitLow":
												changeSign = false;
												otherLimitObjHandle = LimitHigh;
												invalidReasonID = StructureEntryInvalidReason.LimitLowHigherThanHigh;
												break;
											case "LimitHigh":
												changeSign = true;
												otherLimitObjHandle = LimitLow;
												invalidReasonID = StructureEntryInvalidReason.LimitHighLowerThanLow;
												break;
											case "LimitLowHigh":
												changeSign = false;
												otherLimitObjHandle = LimitHighLow;
												invalidReasonID = StructureEntryInvalidReason.LimitLowHigherThanHigh;
												break;
											case "LimitHighLow":
												changeSign = true;
												otherLimitObjHandle = LimitLowHigh;
												invalidReasonID = StructureEntryInvalidReason.LimitHighLowerThanLow;
												break;
										}

										// The partner check runs only when the partner is a
										// constant whose value the type accepts. A missing or
										// unparsable partner does not fail the check.
										if (TypeResolver.IsConstValue(otherLimitObjHandle.HmiType)) {
											if (false == otherLimitObjHandle.IsEmpty) {
												var otherLimitHmiObj = otherLimitObjHandle.GetHmiBaseObject(Context) as IHmiConstValue;
												if (otherLimitHmiObj != null) {
													string otherLimitValue = otherLimitHmiObj.InternalValue;
													if (!string.IsNullOrEmpty(otherLimitValue) && DataTypeInfoService.ValidateValue(otherLimitValue)) {
														if (!changeSign) {
															// For LimitLow and LimitLowHigh the value must not
															// exceed its upper partner. With changeSign the
															// operands swap, so LimitHigh and LimitHighLow must
															// not fall below their lower partner.
															isValid = 0 >= DataTypeInfoService.CompareTo(constValueValue, otherLimitValue);
														}
														else {
															isValid = 0 >= DataTypeInfoService.CompareTo(otherLimitValue, constValueValue);
														}
													}
												}
											}
										}
									}
								}
							}
						}
						break;


					case "StartValue":
						isValid = (valueToValidate == null || valueToValidate is string);
						invalidReasonID = StructureEntryInvalidReason.InvalidTypeCheck;
						if (isValid && (valueToValidate != null) && !(string.IsNullOrEmpty((string)valueToValidate)) && (DataTypeInfoService != null)) {
							isValid = DataTypeInfoService.ValidateValue(valueToValidate);
							invalidReasonID = StructureEntryInvalidReason.InvalidValue;
						}
						break;

					case "ScalingASLow":
					case "ScalingOSLow":
					case "ScalingASHigh":
					case "ScalingOSHigh":
						isValid = valueToValidate is double;
						invalidReasonID = StructureEntryInvalidReason.InvalidTypeCheck;
						if (isValid && LinearScaling) {
							double d = (double)valueToValidate;
							isValid = (float.MinValue <= d && d <= float.MaxValue);
							invalidReasonID = StructureEntryInvalidReason.InvalidTypeRange;
							invalidReasonArgs = new object[] { (double)float.MinValue, (double)float.MaxValue };
						}
						break;

					case "ArrayCount": {
							if (valueToValidate is int) {
								int count = (int)valueToValidate;
								int minCount = 1;
								int maxCount = 5000;
								if (count < minCount || count > maxCount) {
									isValid = false;
									invalidReasonID = StructureEntryInvalidReason.InvalidTypeRange;
									invalidReasonArgs = new object[] { minCount, maxCount };
								}
							}
						}
						break;

					case "DataType":
						isValid = TypeResolver.IsDataType(objHandle.HmiType) || TypeResolver.IsEnum(objHandle.HmiType) || TypeResolver.IsStructure(objHandle.HmiType);
						invalidReasonID = StructureEntryInvalidReason.InvalidTypeCheck;
						if (isValid && hmiObject is IServiceProvider provider) {
							var typeInfoService = provider.GetService(typeof(IDataTypeInfoService)) as IDataTypeInfoService;
							if (typeInfoService != null) {
								// When internal types are allowed, a type of the internal AsId is
								// always accepted. Otherwise the type's AsId must match the owning
								// structure's Plc, or the internal AsId when that is empty.
								if (!(bool)GetProxyProperty("ExternalDataTypesOnly") && DataTypeConstants.InternalAsId == typeInfoService.AsId) {
									// the internal datatype will be used after an various amount of time, e.g. after 'Transform BareMetal tags to Client Server tags'
									isValid = true;
								}
								else {
									string plcId = DataTypeConstants.InternalAsId;
									if ((Parent != HmiObjectHandle.Empty) && (Parent.GetHmiObject(Context) is IHmiStructure p && p.Plc?.Length != 0)) {
										plcId = p.Plc;
									}
									isValid = (plcId == typeInfoService.AsId);
								}
							}
						}
						if (isValid) {
							// The recursion check also tells referencing entries in other
							// structures to refresh.
							isValid = !IsRecursiveDataType(Parent, objHandle, true);
							invalidReasonID = StructureEntryInvalidReason.HandleCannotBeSelf;
						}
						break;

					case "Length": {
							if (valueToValidate is int length && DataTypeInfoService is { InternalDataType: (int)InternalDataTypes.String or (int)InternalDataTypes.WString or (int)InternalDataTypes.StringChar }) {
								int minLength = 1;
								int maxLength = DataTypeInfoService.ByteCount;
								// The bound is per element times the count, with each element
								// capped at 65535. For example, ByteCount 254 and ArrayCount 3
								// give 762, and the length must also be a multiple of 3.
								maxLength = Math.Min(maxLength, UInt16.MaxValue) * ArrayCount;
								if (length % ArrayCount != 0) {
									isValid = false;
									invalidReasonID = StructureEntryInvalidReason.InvalidByteCountDivision;
								}
								else {
									isValid = minLength <= length && length <= maxLength;
									if (!isValid) {
										// A bound of 0 means the type reports no bytes, so no
										// range is shown to the user.
										if (maxLength == 0) {
											invalidReasonID = StructureEntryInvalidReason.InvalidValue;
										}
										else {
											invalidReasonID = StructureEntryInvalidReason.InvalidTypeRange;
											invalidReasonArgs = new object[] { minLength, maxLength };
										}
									}
								}
							}
						}
						break;

					case "Comment":
						isValid = ((valueToValidate == null) || (valueToValidate is string));
						invalidReasonID = StructureEntryInvalidReason.InvalidTypeCheck;
						break;

					case nameof(LinearScaling):
					case nameof(ExternalDataTypesOnly):
						isValid = valueToValidate is bool;
						invalidReasonID = StructureEntryInvalidReason.InvalidTypeCheck;
						break;

					case nameof(Name):
						isValid = valueToValidate is string name && false == HmiStructureNameCheckRule.isInvalidName(valueToValidate.ToString(), false);
						break;


					case "StructOffset": {
							isValid = valueToValidate is int;
							if (isValid) {
								int offset = (int)valueToValidate;
								// The offset must leave room for this entry's size, so offset plus
								// size stays within int.
								isValid = 0 <= offset && offset <= int.MaxValue - this.ByteSize; // Offset may not become too large (int.MaxValue) because calculation in tests (or atleast while adding to other) might overflow 
							}
						}
						break;

					case "StructBitOffset": {
							isValid = valueToValidate is int;
							if (isValid) {
								var offset = (int)valueToValidate;
								isValid = 0 <= offset && offset <= int.MaxValue; // Bit-Offset may not become too large (int.MaxValue) because calculation in tests (or atleast while adding to other) might overflow 
							}
						}
						break;

					case "MaxLength":
					case "MaxArrayCount":
						isValid = true;
						break;

					default:
						isValid = true;
						break;
				}
			}

			// A reason is built only for the consistency scenario and only when a reason id was
			// set.
			if (!isValid && ((ValidationScenario.DataAndObjectModelConsistency & reason) != 0) && invalidReasonID != StructureEntryInvalidReason.Unset) {
				string invalidReasonString = string.Empty;
				if (invalidReasonID == StructureEntryInvalidReason.Unset) {
					invalidReasonString = string.Format("Invalid_{0}_{1}", propertyName, invalidReasonID);
				}
				else {
					// The reason resource key has the form Invalid_<reason id>.
					invalidReasonString = String.Format("Invalid_{0}", invalidReasonID);
				}
				invalidReason = invalidReasonArgs == null
					? new MultiLanguageStringData(invalidReasonString, HmiType)
					: new MultiLanguageStringData(invalidReasonString, HmiType, invalidReasonArgs);
			}
			return isValid;
		}

		/// <summary>
		/// Function returns user input constraints for current object
		/// </summary>
		protected override IUserInputConstraints DoGetUserInputConstraints(string propertyName) {
			IUserInputConstraints constraints;
			switch (propertyName) {

				case "LimitLow":
				case "LimitLowHigh":
				case "LimitHighLow":
				case "LimitHigh":
				case "StartValue":
					constraints = DataTypeInfoService as IUserInputConstraints;
					break;

				case "ScalingASLow":
				case "ScalingOSLow":
				case "ScalingASHigh":
				case "ScalingOSHigh":
					constraints = ScalingConstraints;
					break;

				case "ArrayCount":
					constraints = ArrayCountConstraints;
					break;

				case "StructOffset":
					// The upper bound leaves room for the whole entry within 16-bit addressing.
					// For example, ByteSize 4 gives 65535 - 4 + 1 = 65532.
					constraints = new ConstantUserInputConstraints(typeof(int), (int)0, UInt16.MaxValue - ByteSize + 1);
					break;

				case "StructBitOffset":
					constraints = StructBitOffsetConstraints;
					break;

				case "Length":
					if (DataTypeInfoService?.IsExternalStringType() ?? false) {
						// An external string's length is bounded by one element's byte count times
						// the count.
						int maxLength = DataTypeInfoService.ByteCount * ArrayCount;
						constraints = new ConstantUserInputConstraints(typeof(int), 1, maxLength);
					}
					else {
						constraints = LengthConstraints;
					}
					break;

				default:
					constraints = base.DoGetUserInputConstraints(propertyName);
					break;
			}
			return constraints;
		}
		#endregion

		#region UDT/Structure context helper methods
		[NotScan()]
		[Browsable(false)]
		public int ByteSize {
			get {
				(int byteOffset, int bitOffset) = UdtOffsetCalculatorFactory.GetCalculator(Plc).CalculateSize(this);

				// Partial bits round up to a whole byte. For example, 3 bytes plus 5 bits gives 3
				// + (5 + 7) / 8 = 4 bytes.
				return byteOffset + (bitOffset + 7) / 8;
			}
		}


		#endregion

		#region Override DataMember values

		/// <summary>
		/// Fixes the references after the object has been copied.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public override bool FixReferences(ICopier copier, CopyTypes copyType, IHmiObject source) {

			bool fixReferences = base.FixReferences(copier, copyType, source);
			// Normal copies keep their data type. Other copy kinds let the manager remap it.
			if (fixReferences && copyType != CopyTypes.Normal && Manager is IHmiStructureEntryManagerInternal mgr) {
				DataType = mgr.AdjustDataType(this);

				CopyScenarios copyScenario = ((IHmiObjectManagerCopySupport)Manager).GetCopyScenario(source, copier);
				// we need to adjust the offsets only for the case we copy this struct.
				if (copyScenario == CopyScenarios.CopyStruct || copyScenario == CopyScenarios.DuplicateStruct) {
					// Adjust offset while validation failed on StructOffset during struct duplication
					if (ByteSize > 1 && structOffset % 2 != 0) {
						AdjustOffset(structOffset, structBitOffset);
					}
				}
			}
			return fixReferences;
		}

		public override void SetDeviceDefaults(Type deviceType, Type subType) {
			base.SetDeviceDefaults(deviceType, subType);
			// Old and new type are the same handle, so the data-type follow-up reapplies length,
			// offsets and start value for the device defaults.
			DoDataTypeChanged(dataType, dataType); // adjust offsets and length property
		}

		/// <summary>
		/// Overrides base method to leave the prototype creation to the default managers, but defer device specifics to the storage.
		/// </summary>
		public override void CreatePrototype(IInternalHmiObjectManager manager, HmiObjectHandle parent, Guid id, object deviceOrDeviceType, Type subType) {
			base.CreatePrototype(manager, parent, id, deviceOrDeviceType, subType);
			IDeviceTypeService service = Context.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;
			if (service != null) {
				Type storageType = service.GetStorageDefaultsDeviceType();
				if (storageType != null) {
					// The prototype gets the storage device's defaults when the context provides a
					// storage device type.
					SetDeviceDefaults(storageType, subType);
				}
			}
		}

		#endregion

		#region Helpers

		// This list DataType array count invalid properties.
		static IList arrayInvalidProperties = new[] {
				"LinearScaling", "ScalingASHigh", "ScalingASLow", "ScalingOSHigh", "ScalingOSLow", "LimitLow",  "LimitLowHigh", "LimitHighLow", "LimitHigh",
				"LimitLowMessage", "LimitLowHighMessage", "LimitHighLowMessage", "LimitHighMessage"
		};
		#endregion
	}
}
