/*
 * Keeps text and image list ranges in step with their parent list and supplies their editing
 * services. Creating or deleting a range, or changing its RangeValue, updates the parent list's
 * plain and type-keyed entry collections, so those collections rely on these hooks. Creation,
 * prototype lookup and copying put the parent's type under "ParentHmiType" in the init data, which
 * DoCreateHmiObject reads to choose a text range or an image range. The manager also builds tag
 * selectors for format fields, turns line breaks into a visible marker and hands out
 * formatted-text constraints taken from the owning object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Tag;

namespace Siemens.Welrator.Hmi.Utah.Text;

[UtahManager]
[UtahLocal]
public class TextImageRangeManager : HmiObjectManager, ISpecialNewLine, IServiceProvider, IFormattedText
{
	public TextImageRangeManager()
		: base(typeof(HmiTextImageRange))
	{
	}

	/// <summary>
	/// Data type sets that GetFieldTagFilter picks from: one set for any text list, and one per
	/// display kind otherwise.
	/// </summary>
	protected static readonly HashSet<InternalDataTypes> DataTypesTextListFieldTag;

	protected static readonly HashSet<InternalDataTypes> DataTypesTagFieldDateTime;

	protected static readonly HashSet<InternalDataTypes> DataTypesTagFieldDecimal;

	protected static readonly HashSet<InternalDataTypes> DataTypesTagFieldHexadecimal;

	protected static readonly HashSet<InternalDataTypes> DataTypesTagFieldBinary;

	protected static readonly HashSet<InternalDataTypes> DataTypesTagFieldString;

	protected override void OnObjectCreated(IInternalHmiObject obj)
	{
		// Only ranges whose parent resolves to a text or image list are registered, under both the
		// range and its current range type, before the base call runs.
		if (obj is HmiTextImageRange hmiTextImageRange && hmiTextImageRange.Parent.GetHmiObject(base.Context) is HmiTextImageList hmiTextImageList)
		{
			hmiTextImageList.AddToListEntries(hmiTextImageRange);
			hmiTextImageList.AddToTypedListEntries(hmiTextImageRange.Handle, hmiTextImageRange.RangeValue.RangeType);
		}
		base.OnObjectCreated(obj);
	}

	public override void ObjectDeleted(IInternalHmiObject obj, HmiObjectEventArgsCreator creator, bool sendManagerEvents)
	{
		// Mirrors creation: the range leaves both entry collections under its current range type
		// and the list is told its handle, before base deletion.
		if (obj is HmiTextImageRange hmiTextImageRange && hmiTextImageRange.Parent.GetHmiObject(base.Context) is HmiTextImageList hmiTextImageList)
		{
			hmiTextImageList.RemoveFromListEntries(hmiTextImageRange);
			hmiTextImageList.RemoveFromTypedListEntries(hmiTextImageRange.Handle, hmiTextImageRange.RangeValue.RangeType);
			hmiTextImageList.OneRangeDeleted(hmiTextImageRange.Handle);
		}
		base.ObjectDeleted(obj, creator, sendManagerEvents);
	}

	public override void ObjectChanged(AffectedCategories affectedCategory, IInternalHmiObject o, ObjectChangedEventArgsCreator creator, bool sendManagerEvents)
	{
		base.ObjectChanged(affectedCategory, o, creator, sendManagerEvents);
		// Only a change of RangeValue with an IRange old value matters; the typed entry moves from
		// the old range type, read from the creator, to the new one.
		if (o is HmiTextImageRange hmiTextImageRange && hmiTextImageRange.Parent.GetHmiObject(base.Context) is HmiTextImageList hmiTextImageList && creator != null && creator.PropertyName == "RangeValue" && creator.OldValue is IRange)
		{
			hmiTextImageList.UpdateListEntries(hmiTextImageRange);
			hmiTextImageList.UpdateTypedListEntries(hmiTextImageRange.Handle, ((IRange)creator.OldValue).RangeType, hmiTextImageRange.RangeValue.RangeType);
		}
	}

	public override InstanceIconUsages InstanceIconUsage => InstanceIconUsages.None;

	/// <summary>
	/// Picks the concrete range class, trying "ParentHmiType" first and, if that is missing or
	/// matches nothing, the type of the "Parent" handle. A folder parent decides by name:
	/// ParentHmiType folder with Name "HmiImageRange" gives an HmiImageRange, any other name gives
	/// nothing from that branch. Returns null when neither source matches.
	/// </summary>
	protected override IInternalHmiObject DoCreateHmiObject(IPropertyTable data)
	{
		IInternalHmiObject internalHmiObject = null;
		Type type = data["ParentHmiType"] as Type;
		if (type != null)
		{
			if (type == typeof(HmiTextList))
			{
				internalHmiObject = new HmiTextRange();
			}
			else if (type == typeof(HmiImageList))
			{
				internalHmiObject = new HmiImageRange();
			}
			else if (type == TypeResolver.Folder && data["Name"] is string name)
			{
				if (!(name == "HmiTextRange"))
				{
					if (name == "HmiImageRange")
					{
						internalHmiObject = new HmiImageRange();
					}
				}
				else
				{
					internalHmiObject = new HmiTextRange();
				}
			}
		}
		if (internalHmiObject == null)
		{
			object parent = data["Parent"];
			if (parent is HmiObjectHandle { HmiType: var hmiType })
			{
				if (hmiType == typeof(HmiTextList))
				{
					internalHmiObject = new HmiTextRange();
				}
				else if (hmiType == typeof(HmiImageList))
				{
					internalHmiObject = new HmiImageRange();
				}
				else if (hmiType == TypeResolver.Folder && data["Name"] is string name)
				{
					if (!(name == "HmiTextRange"))
					{
						if (name == "HmiImageRange")
						{
							internalHmiObject = new HmiImageRange();
						}
					}
					else
					{
						internalHmiObject = new HmiTextRange();
					}
				}
			}
		}
		return internalHmiObject;
	}

	/// <summary>
	/// Text and image list references look up the prototype of the matching range class with
	/// ParentHmiType preset for DoCreateHmiObject; others use the default lookup. Returns the
	/// instance proxy, or null without a prototype.
	/// </summary>
	public override IHmiObject GetHmiPrototypeProxy(HmiObjectHandle refHandle)
	{
		IHmiObject hmiObject = null;
		if (refHandle.HmiType == typeof(HmiTextList))
		{
			Hashtable hashtable = new Hashtable();
			hashtable["ParentHmiType"] = typeof(HmiTextList);
			hmiObject = GetHmiPrototype(refHandle, typeof(HmiTextRange), hashtable);
		}
		else if (refHandle.HmiType == typeof(HmiImageList))
		{
			Hashtable hashtable2 = new Hashtable();
			hashtable2["ParentHmiType"] = typeof(HmiImageList);
			hmiObject = GetHmiPrototype(refHandle, typeof(HmiImageRange), hashtable2);
		}
		else
		{
			hmiObject = GetHmiPrototype(refHandle);
		}
		if (hmiObject == null)
		{
			return null;
		}
		return hmiObject.InstanceProxy;
	}

	public override IHmiObject CreateHmiObject(HmiObjectHandle parent, string name, IDictionary initData, CopyOptions options, Guid id, Type subType)
	{
		if (initData == null)
		{
			initData = new Hashtable();
		}
		// Read by DoCreateHmiObject; the caller's subType is replaced for text and image list
		// parents and kept for any other parent.
		initData["ParentHmiType"] = parent.HmiType;
		if (parent.HmiType == typeof(HmiTextList))
		{
			subType = typeof(HmiTextRange);
		}
		else if (parent.HmiType == typeof(HmiImageList))
		{
			subType = typeof(HmiImageRange);
		}
		return base.CreateHmiObject(parent, name, initData, options, id, subType);
	}

	public override IHmiObject CopyHmiObject(IHmiObject source, HmiObjectHandle parent, string name, CopyOptions options, IDictionary initData, Guid id, ICopier copier)
	{
		// A range is never copied between a text list and an image list in either direction; null
		// means no copy was made.
		if ((TypeResolver.IsTextList(parent.HmiType) && TypeResolver.IsImageList(source.Parent.HmiType)) || (TypeResolver.IsImageList(parent.HmiType) && TypeResolver.IsTextList(source.Parent.HmiType)))
		{
			return null;
		}
		if (initData == null)
		{
			initData = new Hashtable();
		}
		initData["ParentHmiType"] = parent.HmiType;
		return base.CopyHmiObject(source, parent, name, options, initData, id, copier);
	}

	/// <summary>
	/// Collects ranges under the replacer's target for the source's parent, or under any parent
	/// when that handle is empty, whose range value compares equal to the source's.
	/// </summary>
	public override IList FindMatchingObjectsForReplace(IReplacer replacer, IHmiObject source)
	{
		HmiObjectHandle targetHandle = replacer.GetTargetHandle(source.Parent);
		ArrayList arrayList = new ArrayList(1);
		IHmiObjectCollection hmiObjectCollection = null;
		if (source != null)
		{
			MemberSelector memberSelector = new MemberSelector(new IMemberSelectorFilter[1]
			{
				new ExcludeFilter(includeTypeInheritance: true)
			});
			if (!targetHandle.IsEmpty)
			{
				memberSelector.AddFilter(new ParentFilter(targetHandle));
			}
			hmiObjectCollection = GetDynamicCollection(null, memberSelector);
			Range rv = (Range)((source as HmiTextImageRange).RangeValue as IRange);
			for (int i = 0; i < hmiObjectCollection.Count; i++)
			{
				if (((Range)((hmiObjectCollection[i] as HmiTextImageRange).RangeValue as IRange)).CompareTo(rv) == 0)
				{
					arrayList.Add(hmiObjectCollection[i]);
				}
			}
		}
		return arrayList;
	}

	public override bool MemoryIsLow(int level)
	{
		return false;
	}

	string ISpecialNewLine.NewLineString => "¶";

	/// <summary>
	/// Each CRLF pair, lone CR or lone LF becomes one NewLineString marker, e.g. "a\r\nb\nc" gives
	/// "a¶b¶c". A trailing CR is still replaced. Null input returns null, empty input an empty
	/// string.
	/// </summary>
	string ISpecialNewLine.GetStringWithSpecialNewLines(string stringWithStandartNewLines)
	{
		StringBuilder stringBuilder = null;
		if (stringWithStandartNewLines != null)
		{
			stringBuilder = new StringBuilder();
			int i = 0;
			while (i < stringWithStandartNewLines.Length)
			{
				char c = stringWithStandartNewLines[i++];
				bool isCrLf = i < stringWithStandartNewLines.Length && c == '\r' && stringWithStandartNewLines[i] == '\n';
				if (isCrLf || c == '\r' || c == '\n')
				{
					stringBuilder.Append(((ISpecialNewLine)this).NewLineString);
					if (isCrLf)
					{
						i++;
					}
				}
				else
				{
					stringBuilder.Append(c);
				}
			}
		}
		return stringBuilder?.ToString();
	}

	string ISpecialNewLine.GetStringWithStandartNewLines(string stringWithSpecialNewLines)
	{
		throw new NotImplementedException("ISpecialNewLine.GetStringWithStandartNewLines - The method is not implemented.");
	}

	/// <summary>
	/// Only "FieldTagFilter" and "TagFieldValidFilter" are handled here, with positional parameters
	/// unpacked by the object[] overloads; other names go to the base manager.
	/// </summary>
	public override IMemberSelectorFilter GetMemberSelectorFilter(string type, object[] parameters)
	{
		IMemberSelectorFilter result = null;
		switch (type)
		{
		case "FieldTagFilter":
			result = GetFieldTagFilter(parameters);
			break;
		case "TagFieldValidFilter":
			result = GetTagFieldValidFilter(parameters);
			break;
		default:
			result = base.GetMemberSelectorFilter(type, parameters);
			break;
		}
		return result;
	}

	/// <summary>
	/// Restricts the selection to the tested tag's id and adds the field tag rules, so a match
	/// means that tag fits the field. Returns null when the tag manager lacks
	/// IHmiObjectManagerDataAccess.
	/// </summary>
	protected IHmiObjectMemberSelector GetTagFieldValidFilter(HmiObjectHandle testTagHandle, DisplayTypes displayType, bool textList)
	{
		IHmiObjectMemberSelector hmiObjectMemberSelector = null;
		if (base.ManagerHost[TypeResolver.Tag] as IHmiObjectManagerDataAccess != null)
		{
			hmiObjectMemberSelector = new MemberSelector(new ExcludeFilter(includeTypeInheritance: true, includeOnlySubclassesOfType: false), new IdFilter(testTagHandle.Id), null);
			IHmiObjectMemberSelector fieldTagFilter = GetFieldTagFilter(displayType, textList);
			if (fieldTagFilter != null)
			{
				hmiObjectMemberSelector.AddFilter(fieldTagFilter);
			}
		}
		return hmiObjectMemberSelector;
	}

	/// <summary>
	/// Starts from the tag manager's DefaultTagSelectorExcludeStructMembers selector plus
	/// TagFlagFilter(0, 0), with internal tags allowed. A text list uses its own set whatever the
	/// display type; otherwise the display type picks the set, and an unlisted display type adds no
	/// data-type filter. Returns null without a tag manager.
	/// </summary>
	protected IHmiObjectMemberSelector GetFieldTagFilter(DisplayTypes displayType, bool textList)
	{
		IHmiObjectMemberSelector hmiObjectMemberSelector = null;
		bool isDateTimeDisplay = false;
		IHmiTagManager hmiTagManager = base.ManagerHost[TypeResolver.Tag] as IHmiTagManager;
		if (hmiTagManager != null)
		{
			hmiObjectMemberSelector = new MemberSelector(hmiTagManager.GetDefaultSelector(DefaultTagSelectors.DefaultTagSelectorExcludeStructMembers), new TagFlagFilter(0, 0));
			hmiObjectMemberSelector.ExcludeInternal = false;
			HashSet<InternalDataTypes> hashSet = null;
			if (textList)
			{
				hashSet = DataTypesTextListFieldTag;
			}
			else
			{
				switch (displayType)
				{
				case DisplayTypes.Hexadecimal:
					hashSet = DataTypesTagFieldHexadecimal;
					break;
				case DisplayTypes.Decimal:
					hashSet = DataTypesTagFieldDecimal;
					break;
				case DisplayTypes.Binary:
					hashSet = DataTypesTagFieldBinary;
					break;
				case DisplayTypes.String:
					hashSet = DataTypesTagFieldString;
					break;
				case DisplayTypes.DateTime:
				case DisplayTypes.Date:
				case DisplayTypes.Time:
					hashSet = DataTypesTagFieldDateTime;
					isDateTimeDisplay = true;
					break;
				}
			}
			if (hashSet != null)
			{
				hmiObjectMemberSelector.AddFilter(hmiTagManager.BuildDataTypeSelector(hashSet));
			}
			// All but date, time and date-time displays exclude data types named "Time of Day";
			// text lists too, since the flag stays false for them.
			if (!isDateTimeDisplay)
			{
				hmiObjectMemberSelector.AddFilter(new NotFilter(hmiTagManager.BuildDataTypeSelector(new MemberSelector(new NameFilter("Time of Day")))));
			}
		}
		return hmiObjectMemberSelector;
	}

	/// <summary>
	/// Position [0] is the display type, default Decimal; [1] the text-list flag, default false. A
	/// missing or wrongly typed entry keeps its default.
	/// </summary>
	protected IHmiObjectMemberSelector GetFieldTagFilter(object[] parameters)
	{
		DisplayTypes displayType = DisplayTypes.Decimal;
		bool textList = false;
		if (parameters != null)
		{
			if (parameters.Length != 0 && parameters[0] is DisplayTypes)
			{
				displayType = (DisplayTypes)parameters[0];
			}
			if (parameters.Length > 1 && parameters[1] is bool)
			{
				textList = (bool)parameters[1];
			}
		}
		return GetFieldTagFilter(displayType, textList);
	}

	/// <summary>
	/// Position [0] is the tag handle to test, default empty; [1] the display type, default
	/// Decimal; [2] the text-list flag, default false.
	/// </summary>
	protected IHmiObjectMemberSelector GetTagFieldValidFilter(object[] parameters)
	{
		DisplayTypes displayType = DisplayTypes.Decimal;
		bool textList = false;
		HmiObjectHandle testTagHandle = HmiObjectHandle.Empty;
		if (parameters != null)
		{
			if (parameters.Length != 0 && parameters[0] is HmiObjectHandle)
			{
				testTagHandle = (HmiObjectHandle)parameters[0];
			}
			if (parameters.Length > 1 && parameters[1] is DisplayTypes)
			{
				displayType = (DisplayTypes)parameters[1];
			}
			if (parameters.Length > 2 && parameters[2] is bool)
			{
				textList = (bool)parameters[2];
			}
		}
		return GetTagFieldValidFilter(testTagHandle, displayType, textList);
	}

	/// <summary>
	/// Only IFormattedText is served, by this manager itself; any other type gets null.
	/// </summary>
	public object GetService(Type serviceType)
	{
		object result = null;
		if (serviceType == typeof(IFormattedText))
		{
			result = this;
		}
		return result;
	}

	/// <summary>
	/// A text object takes its constraints from its parent, looked up by id; anything else from its
	/// own base object, read through its proxy. Returns null when a text's parent is not found.
	/// </summary>
	public IFormattedTextConstraints GetFormattedTextConstraints(string propertyName, IHmiObject hmiObject)
	{
		IFormattedTextConstraints result = null;
		IHmiObject hmiObject2 = null;
		if (hmiObject.BaseHmiObject is IHmiText hmiText)
		{
			IHmiObject hmiObject3 = GetHmiObject(((IHmiObject)hmiText).Parent.Id);
			if (hmiObject3 != null)
			{
				hmiObject2 = hmiObject3.BaseHmiObject;
			}
		}
		else
		{
			hmiObject2 = hmiObject.BaseHmiObject;
		}
		if (hmiObject2 != null)
		{
			result = new FormattedTextConstraints(hmiObject2, hmiObject2.Proxy as IPropertyAccess, "FormatsEntryHandle", "MaxTextLengthEntryHandle", isGlobalPropertyList: true, "FieldTypesEntryHandle", "EntryHandle", "EntryHandleNestingDepth", "EntryHandleIsFormatPatternSupported", "EntryHandleIsControlTagSupported");
		}
		return result;
	}

	/// <summary>
	/// A null descriptor gives null.
	/// </summary>
	public IFormattedTextConstraints GetFormattedTextConstraints(PropertyDescriptor pd, IHmiObject hmiObject)
	{
		IFormattedTextConstraints result = null;
		if (pd != null)
		{
			result = GetFormattedTextConstraints(pd.Name, hmiObject);
		}
		return result;
	}
}
