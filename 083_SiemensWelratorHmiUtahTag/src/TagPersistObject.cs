/*
 * Keeps a tag's persisted values in the by-name store it inherits, with one typed property per
 * key, and maps names onto the PropertyIndex numbering of the tag's own properties. Every typed
 * getter goes through Get, and every setter writes its key directly. SetPropertyInternal and the
 * copying Initialize treat the PropertyIndex names as the list of tag properties, so Id and
 * Parent, which are not in it, are skipped by the filtered setter and when copying from another
 * tag. The dictionary Initialize writes every string key without that check.
 */
using System;
using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Communication;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// The persisted properties of a tag, kept by name like those of every HMI object, with typed access
	/// to each. A property that was never set reads as its type's default. PropertyIndex numbers the
	/// tag's own properties; PropertyNameToIndex gives a negative index for any other name.
	/// </summary>
	[Serializable]
	public class TagPersistObject : HmiObjectPersistObject
	{
		/// <summary>
		/// Numbers follow declaration order from Name = 0 upward (AccessMode = 1, AcquisitionCycle
		/// = 2, and so on), so inserting a member shifts every number after it; the member names
		/// are also the keys that the typed properties and the copying Initialize use.
		/// </summary>
		public enum PropertyIndex
		{
			/// <summary>
			/// None is -1, outside the 0-based range of the real properties, and is excluded by
			/// name both in PropertyNameToIndex and in the copying Initialize.
			/// </summary>
			None = -1,
			Name,
			AccessMode,
			AcquisitionCycle,
			AcquisitionMode,
			AcquisitionTriggerMode,
			Address,
			AreaPointerValid,
			ArrayCount,
			ChildCount,
			Comment,
			ConnectableSymbol,
			Connection,
			DataLog,
			DataType,
			DisplayName,
			IsArray,
			IsArrayElement,
			IsPowerTag,
			IsStructure,
			IsStructureElement,
			JobNumber,
			Length,
			LimitHigh,
			LimitHighLow,
			LimitHighLowMessage,
			LimitHighLowMessageHandle,
			LimitHighMessage,
			LimitHighMessageHandle,
			LimitLow,
			LimitLowHigh,
			LimitLowHighMessage,
			LimitLowHighMessageHandle,
			LimitLowMessage,
			LimitLowMessageHandle,
			LinearScaling,
			LoggingCycle,
			LowerValueConst,
			LowerValueOption,
			LowerValueTag,
			ModifiedProperties,
			MultiplexArray,
			MultiplexIndex,
			MultiplexTags,
			ScalingASHigh,
			ScalingASLow,
			ScalingOSHigh,
			ScalingOSLow,
			SortIndex,
			StartValue,
			StructureEntry,
			Symbol,
			ToleranceOption,
			TrendBufferValid,
			UpdateHierarchy,
			UpperValueConst,
			UpperValueOption,
			UpperValueTag,
			UseMultiplexing,
		}

		public TagPersistObject()
			: base(TypeResolver.Tag)
		{
		}

		/// <summary>The index of a tag property; PropertyIndex.None for any other name.</summary>
		public static PropertyIndex PropertyNameToIndex(string propertyName)
		{
			// The null test comes first because Enum.IsDefined throws on a null name; IsDefined
			// matches member names exactly, case included, so "accessMode" or a number text such
			// as "1" gives None.
			if (propertyName != null && propertyName != "None"
				&& Enum.IsDefined(typeof(PropertyIndex), propertyName))
			{
				// Parse cannot fail here because IsDefined has just confirmed the exact name; for
				// example "Address" gives 5.
				return (PropertyIndex)Enum.Parse(typeof(PropertyIndex), propertyName);
			}
			return PropertyIndex.None;
		}

		/// <summary>
		/// Id and Parent have no PropertyIndex member, so the filtered SetPropertyInternal ignores
		/// them and the copying Initialize leaves them as they are.
		/// </summary>
		public Guid Id
		{
			get { return Get<Guid>("Id"); }
			set { this["Id"] = value; }
		}

		public HmiObjectHandle Parent
		{
			get { return Get<HmiObjectHandle>("Parent"); }
			set { this["Parent"] = value; }
		}

		public AddressAccessMode AccessMode
		{
			get { return Get<AddressAccessMode>("AccessMode"); }
			set { this["AccessMode"] = value; }
		}

		public HmiObjectHandle AcquisitionCycle
		{
			get { return Get<HmiObjectHandle>("AcquisitionCycle"); }
			set { this["AcquisitionCycle"] = value; }
		}

		public AcquisitionModes AcquisitionMode
		{
			get { return Get<AcquisitionModes>("AcquisitionMode"); }
			set { this["AcquisitionMode"] = value; }
		}

		public AcquisitionModes AcquisitionTriggerMode
		{
			get { return Get<AcquisitionModes>("AcquisitionTriggerMode"); }
			set { this["AcquisitionTriggerMode"] = value; }
		}

		public HmiObjectHandle Address
		{
			get { return Get<HmiObjectHandle>("Address"); }
			set { this["Address"] = value; }
		}

		public bool AreaPointerValid
		{
			get { return Get<bool>("AreaPointerValid"); }
			set { this["AreaPointerValid"] = value; }
		}

		public int ArrayCount
		{
			get { return Get<int>("ArrayCount"); }
			set { this["ArrayCount"] = value; }
		}

		public int ChildCount
		{
			get { return Get<int>("ChildCount"); }
			set { this["ChildCount"] = value; }
		}

		public string Comment
		{
			get { return Get<string>("Comment"); }
			set { this["Comment"] = value; }
		}

		public HmiObjectHandle ConnectableSymbol
		{
			get { return Get<HmiObjectHandle>("ConnectableSymbol"); }
			set { this["ConnectableSymbol"] = value; }
		}

		public HmiObjectHandle Connection
		{
			get { return Get<HmiObjectHandle>("Connection"); }
			set { this["Connection"] = value; }
		}

		public HmiObjectHandle DataLog
		{
			get { return Get<HmiObjectHandle>("DataLog"); }
			set { this["DataLog"] = value; }
		}

		public HmiObjectHandle DataType
		{
			get { return Get<HmiObjectHandle>("DataType"); }
			set { this["DataType"] = value; }
		}

		public HmiObjectHandle DisplayName
		{
			get { return Get<HmiObjectHandle>("DisplayName"); }
			set { this["DisplayName"] = value; }
		}

		public bool IsArray
		{
			get { return Get<bool>("IsArray"); }
			set { this["IsArray"] = value; }
		}

		public bool IsArrayElement
		{
			get { return Get<bool>("IsArrayElement"); }
			set { this["IsArrayElement"] = value; }
		}

		/// <summary>
		/// Unlike the other flags this one is a BoolOrUndefined, so an unset value reads as that
		/// type's default rather than as false.
		/// </summary>
		public BoolOrUndefined IsPowerTag
		{
			get { return Get<BoolOrUndefined>("IsPowerTag"); }
			set { this["IsPowerTag"] = value; }
		}

		public bool IsStructure
		{
			get { return Get<bool>("IsStructure"); }
			set { this["IsStructure"] = value; }
		}

		public bool IsStructureElement
		{
			get { return Get<bool>("IsStructureElement"); }
			set { this["IsStructureElement"] = value; }
		}

		public int JobNumber
		{
			get { return Get<int>("JobNumber"); }
			set { this["JobNumber"] = value; }
		}

		public int Length
		{
			get { return Get<int>("Length"); }
			set { this["Length"] = value; }
		}

		public HmiObjectHandle LimitHigh
		{
			get { return Get<HmiObjectHandle>("LimitHigh"); }
			set { this["LimitHigh"] = value; }
		}

		public HmiObjectHandle LimitHighLow
		{
			get { return Get<HmiObjectHandle>("LimitHighLow"); }
			set { this["LimitHighLow"] = value; }
		}

		public bool LimitHighLowMessage
		{
			get { return Get<bool>("LimitHighLowMessage"); }
			set { this["LimitHighLowMessage"] = value; }
		}

		public HmiObjectHandle LimitHighLowMessageHandle
		{
			get { return Get<HmiObjectHandle>("LimitHighLowMessageHandle"); }
			set { this["LimitHighLowMessageHandle"] = value; }
		}

		public bool LimitHighMessage
		{
			get { return Get<bool>("LimitHighMessage"); }
			set { this["LimitHighMessage"] = value; }
		}

		public HmiObjectHandle LimitHighMessageHandle
		{
			get { return Get<HmiObjectHandle>("LimitHighMessageHandle"); }
			set { this["LimitHighMessageHandle"] = value; }
		}

		public HmiObjectHandle LimitLow
		{
			get { return Get<HmiObjectHandle>("LimitLow"); }
			set { this["LimitLow"] = value; }
		}

		public HmiObjectHandle LimitLowHigh
		{
			get { return Get<HmiObjectHandle>("LimitLowHigh"); }
			set { this["LimitLowHigh"] = value; }
		}

		public bool LimitLowHighMessage
		{
			get { return Get<bool>("LimitLowHighMessage"); }
			set { this["LimitLowHighMessage"] = value; }
		}

		public HmiObjectHandle LimitLowHighMessageHandle
		{
			get { return Get<HmiObjectHandle>("LimitLowHighMessageHandle"); }
			set { this["LimitLowHighMessageHandle"] = value; }
		}

		public bool LimitLowMessage
		{
			get { return Get<bool>("LimitLowMessage"); }
			set { this["LimitLowMessage"] = value; }
		}

		public HmiObjectHandle LimitLowMessageHandle
		{
			get { return Get<HmiObjectHandle>("LimitLowMessageHandle"); }
			set { this["LimitLowMessageHandle"] = value; }
		}

		public bool LinearScaling
		{
			get { return Get<bool>("LinearScaling"); }
			set { this["LinearScaling"] = value; }
		}

		public HmiObjectHandle LoggingCycle
		{
			get { return Get<HmiObjectHandle>("LoggingCycle"); }
			set { this["LoggingCycle"] = value; }
		}

		public string LowerValueConst
		{
			get { return Get<string>("LowerValueConst"); }
			set { this["LowerValueConst"] = value; }
		}

		public ValueOptions LowerValueOption
		{
			get { return Get<ValueOptions>("LowerValueOption"); }
			set { this["LowerValueOption"] = value; }
		}

		public HmiObjectHandle LowerValueTag
		{
			get { return Get<HmiObjectHandle>("LowerValueTag"); }
			set { this["LowerValueTag"] = value; }
		}

		public string ModifiedProperties
		{
			get { return Get<string>("ModifiedProperties"); }
			set { this["ModifiedProperties"] = value; }
		}

		public HmiObjectHandle MultiplexArray
		{
			get { return Get<HmiObjectHandle>("MultiplexArray"); }
			set { this["MultiplexArray"] = value; }
		}

		public HmiObjectHandle MultiplexIndex
		{
			get { return Get<HmiObjectHandle>("MultiplexIndex"); }
			set { this["MultiplexIndex"] = value; }
		}

		public HmiObjectHandle MultiplexTags
		{
			get { return Get<HmiObjectHandle>("MultiplexTags"); }
			set { this["MultiplexTags"] = value; }
		}

		/// <summary>
		/// A value stored under this key as a boxed int rather than a double reads back as 0.0,
		/// because Get tests the exact boxed type and does not convert.
		/// </summary>
		public double ScalingASHigh
		{
			get { return Get<double>("ScalingASHigh"); }
			set { this["ScalingASHigh"] = value; }
		}

		public double ScalingASLow
		{
			get { return Get<double>("ScalingASLow"); }
			set { this["ScalingASLow"] = value; }
		}

		public double ScalingOSHigh
		{
			get { return Get<double>("ScalingOSHigh"); }
			set { this["ScalingOSHigh"] = value; }
		}

		public double ScalingOSLow
		{
			get { return Get<double>("ScalingOSLow"); }
			set { this["ScalingOSLow"] = value; }
		}

		public int SortIndex
		{
			get { return Get<int>("SortIndex"); }
			set { this["SortIndex"] = value; }
		}

		public string StartValue
		{
			get { return Get<string>("StartValue"); }
			set { this["StartValue"] = value; }
		}

		public HmiObjectHandle StructureEntry
		{
			get { return Get<HmiObjectHandle>("StructureEntry"); }
			set { this["StructureEntry"] = value; }
		}

		public HmiObjectHandle Symbol
		{
			get { return Get<HmiObjectHandle>("Symbol"); }
			set { this["Symbol"] = value; }
		}

		public ToleranceOptions ToleranceOption
		{
			get { return Get<ToleranceOptions>("ToleranceOption"); }
			set { this["ToleranceOption"] = value; }
		}

		public bool TrendBufferValid
		{
			get { return Get<bool>("TrendBufferValid"); }
			set { this["TrendBufferValid"] = value; }
		}

		public bool UpdateHierarchy
		{
			get { return Get<bool>("UpdateHierarchy"); }
			set { this["UpdateHierarchy"] = value; }
		}

		public string UpperValueConst
		{
			get { return Get<string>("UpperValueConst"); }
			set { this["UpperValueConst"] = value; }
		}

		public ValueOptions UpperValueOption
		{
			get { return Get<ValueOptions>("UpperValueOption"); }
			set { this["UpperValueOption"] = value; }
		}

		public HmiObjectHandle UpperValueTag
		{
			get { return Get<HmiObjectHandle>("UpperValueTag"); }
			set { this["UpperValueTag"] = value; }
		}

		public bool UseMultiplexing
		{
			get { return Get<bool>("UseMultiplexing"); }
			set { this["UseMultiplexing"] = value; }
		}

		/// <summary>
		/// Returns the raw stored object under any name, without the PropertyIndex check that
		/// SetPropertyInternal can apply and without Get's fallback to a default.
		/// </summary>
		public object GetPropertyInternal(string propertyName)
		{
			return this[propertyName];
		}

		/// <summary>Sets a property by name; with onlyTagProperties, a name that is no tag property is left alone.</summary>
		public void SetPropertyInternal(string propertyName, object value, bool onlyTagProperties)
		{
			// With onlyTagProperties, names outside PropertyIndex are dropped silently: "Id",
			// "Parent", "None" or a name with different case such as "address" leave the store
			// unchanged; without the flag any name is written.
			if (onlyTagProperties && PropertyNameToIndex(propertyName) == PropertyIndex.None)
			{
				return;
			}
			this[propertyName] = value;
		}

		/// <summary>Takes the values of the initialisation data, by property name.</summary>
		public void Initialize(IDictionary initData)
		{
			// initData must not be null, because foreach enumerates it; unlike the filtered
			// SetPropertyInternal, every string key is written here, Id and Parent included.
			foreach (DictionaryEntry entry in initData)
			{
				// Entries whose key is not a string, such as a boxed PropertyIndex value, are
				// skipped rather than turned into a name.
				if (entry.Key is string name)
				{
					// The value is stored as given, so it must already be of the property's own
					// type for the typed getter to read it; for example "ArrayCount" set to 5L
					// reads back as 0.
					this[name] = entry.Value;
				}
			}
		}

		/// <summary>
		/// Takes the tag properties of the source tag (its identity - id and parent - stays). connect tells
		/// that the copy goes to another context or device; the handles are taken as they are, and the
		/// tag connects them anew there.
		/// </summary>
		public void Initialize(TagPersistObject source, bool connect)
		{
			// Walks the PropertyIndex names, so only tag properties are copied; Name is among them
			// although it has no typed property.
			foreach (string name in Enum.GetNames(typeof(PropertyIndex)))
			{
				// A key the source never set is skipped rather than cleared, so this object keeps
				// its own value for it; copying a source that has only Address set changes Address
				// alone.
				if (name == "None" || !source.ContainsKey(name))
				{
					continue;
				}
				// The source's stored object is assigned under the same name, with no conversion
				// of any kind.
				this[name] = source[name];
			}
		}

		/// <summary>
		/// Uses a type test instead of a cast, so a null or mismatched stored value gives
		/// default(T) without throwing: false for bool, 0 for int, null for string.
		/// </summary>
		private T Get<T>(string key)
		{
			object value = this[key];
			return value is T typed ? typed : default(T);
		}
	}
}
