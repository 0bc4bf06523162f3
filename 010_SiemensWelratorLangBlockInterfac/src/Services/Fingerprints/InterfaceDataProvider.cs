/*
 * Serialises a block interface into a fingerprint sink by walking the line tree from the root
 * part. Each part writes its depth. Each relevant line then writes its name and, unless it is a
 * section, its type display, a remanence byte, a flag byte, its non-default user-defined
 * attributes and its start values, before the walk descends into its children. Values and
 * attributes of structured members are sorted by key, so the output follows a fixed order. Display
 * string providers, UDA defaults and views are created on first use and cached per provider.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Extensions;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.BlockInterface.Services.Fingerprints;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.Lang.BlockInterface.Services.Fingerprints;

/// <summary>
/// The provider is its own comparer for the key/value pairs sorted in GetValuesSorted, and it
/// compares by key only.
/// </summary>
internal class InterfaceDataProvider : DataProviderBase, IComparer<KeyValuePair<string, string>>
{
	private IDictionary<string, string> m_UdaDefaultValues;

	private ITypeDataDisplayStringProvider m_TypeDisplayStringProvider;

	private IConstantDisplayStringProvider m_ConstantDisplayStringProvider;

	public ITypeDataDisplayStringProvider TypeDisplayStringProvider
	{
		get
		{
			if (m_TypeDisplayStringProvider == null)
			{
				// The type provider is built on top of the constant provider, so named constants
				// inside type displays use the same display strategies as values do.
				IExternalTypeDisplayStringProvider typeDisplayStringProvider = Declaration.GetExternalTypeDisplayStringProvider(DisplayStringStrategies.External | DisplayStringStrategies.NamedValueConstant);
				m_TypeDisplayStringProvider = new TypeDataDisplayStringProvider(typeDisplayStringProvider, ConstantDisplayStringProvider);
			}
			return m_TypeDisplayStringProvider;
		}
	}

	public IConstantDisplayStringProvider ConstantDisplayStringProvider
	{
		get
		{
			if (m_ConstantDisplayStringProvider == null)
			{
				m_ConstantDisplayStringProvider = Declaration.GetConstantDisplayStringProvider(DisplayStringStrategies.External | DisplayStringStrategies.NamedValueConstant);
			}
			return m_ConstantDisplayStringProvider;
		}
	}

	private IDictionary<string, string> UdaDefaultValues => m_UdaDefaultValues ?? (m_UdaDefaultValues = Declaration.GetExtensionManager().GetUdaDefaultValues());

	private bool RetainedDB { get; }

	internal InterfaceDataProvider(IDeclaration decl)
		: base(decl)
	{
		// Retention is read once at construction, and AddRemanence uses it for every member.
		RetainedDB = BlockInterface.Utilities.IsDbRetained(decl);
	}

	protected override FingerprintDataProviderResult ProvideData()
	{
		// Without a root part nothing is written and the result is InvalidData.
		if (base.Declaration.RootPart == null)
		{
			return new FingerprintDataProviderResult(DataProviderReturnCode.InvalidData);
		}
		// The state object is disposed when the walk ends, whether it returns or throws.
		using (base.Declaration.CacheOnlyStoreInLoadMemoryState())
		{
			ProvidePartData(base.Declaration.RootPart);
			ProvideAdditionalData();
			return new FingerprintDataProviderResult(DataProviderReturnCode.ValidData);
		}
	}

	protected virtual void ProvideAdditionalData()
	{
	}

	private void ProvidePartData(IXmlStructuralPartBase part, uint depth = 0u)
	{
		// The depth is incremented before it is written: the root part writes 1, its children's
		// parts write 2, and so on. The marker is written even for a part that is skipped right
		// after it.
		base.DataSink.AddUInt(++depth);
		if (SkipPartInInstanceDb(part))
		{
			return;
		}
		foreach (ILine line in part.LineCollection)
		{
			if (!IsLineIrrelevantForFingerprintProcessing(line))
			{
				WriteRequiredInformation(line);
				IXmlStructuralPartBase childrenPart = line.ChildrenPart;
				// Children parts that are themselves XmlPartRoot are not descended into.
				if (childrenPart != null && !(childrenPart is XmlPartRoot))
				{
					ProvidePartData(childrenPart, depth);
				}
			}
		}
	}

	private bool SkipPartInInstanceDb(IXmlStructuralPartBase part)
	{
		if (!base.Declaration.IsInstanceDB)
		{
			return false;
		}
		// In an instance DB, preload containers and virtual parts whose kind is hidden in IDBs
		// contribute only their depth marker.
		if (part.Has(InterfacePartFlag.ContainerPreLoad) || (part.IsVirtual && BlockInterface.Utilities.HideSectionInIDB(part.Kind)))
		{
			return true;
		}
		// Input parts under a Const-section line are skipped as well in instance DBs.
		if (part.Kind == InterfacePartKind.Input && ((IXmlStructurePart)part).ParentLine.Section == Section.Const)
		{
			return true;
		}
		return false;
	}

	protected virtual bool IsLineIrrelevantForFingerprintProcessing(ILine line)
	{
		// A skipped line also drops its whole subtree, because recursion only happens for lines
		// that pass this check. Overlays are excluded only in instance DBs.
		return !line.IsUserVisible || (BlockInterface.Utilities.IsOverlay(line) && base.Declaration.IsInstanceDB);
	}

	protected void WriteRequiredInformation(ILine line)
	{
		base.DataSink.AddString(line.Name);
		if (line.IsSection)
		{
			// Section lines contribute only their name.
			return;
		}
		ProcessLineType(line);
		AddAttributes(line);
		AddValues(line);
	}

	protected virtual void ProcessLineType(ILine line)
	{
		string display = TypeDisplayStringProvider.GetDisplay((INamespaceInfo)Declaration, line, Declaration.IsInstanceDB);
		base.DataSink.AddString(display);
	}

	private void AddAttributes(ILine line)
	{
		AddGeneralAttributes(line);
		AddUserDefinedAttributes(line);
	}

	private void AddGeneralAttributes(ILine line)
	{
		Member member = StructuralView.FindPrivate(line.MemberID);
		AddRemanence(member);
		// Bit layout: 1 set point, 2 HMI accessible, 4 HMI visible, 8 overlay, 0x10 HMI read-only.
		// For example, a set point that is HMI visible writes 5.
		byte b = 0;
		if (IsSetPoint(member))
		{
			b = (byte)(b | 1u);
		}
		if (member.IsHmiAccessible)
		{
			b = (byte)(b | 2u);
		}
		if (member.IsHmiVisible)
		{
			b = (byte)(b | 4u);
		}
		if (BlockInterface.Utilities.IsOverlay(line))
		{
			b = (byte)(b | 8u);
		}
		if (member.IsHmiReadonly)
		{
			b = (byte)(b | 0x10u);
		}
		base.DataSink.AddByte(b);
	}

	private bool IsSetPoint(Member member)
	{
		// For external types other than DTL in Input, InOut or Static sections the stored flag has
		// the opposite meaning, so it is inverted before it is written.
		if (IsExternalDataTypeSetPointEditableSection(member.Section) && TypeDataUtilities.IsExternalTypeExceptOfDtl((ITypeData)member.TypeDataPrivate))
		{
			return !member.SetPoint;
		}
		return member.SetPoint;
	}

	private static bool IsExternalDataTypeSetPointEditableSection(Section section)
	{
		if (section != Section.InOut && section != Section.Input)
		{
			return section == Section.Static;
		}
		return true;
	}

	private void AddRemanence(IMember member)
	{
		// In a retained DB, NonRetain is written as Retain. In a shared DB that is not retained,
		// only Retain is written; any other area writes no byte at all.
		ParameterArea parameterArea = member.Remanence;
		if (RetainedDB)
		{
			if (parameterArea == ParameterArea.NonRetain)
			{
				parameterArea = ParameterArea.Retain;
			}
		}
		else if (base.Declaration.IsSharedDB && parameterArea != ParameterArea.Retain)
		{
			return;
		}
		base.DataSink.AddByte((byte)parameterArea);
	}

	private void AddUserDefinedAttributes(ILine line)
	{
		if (line.TypeData.IsExternalType)
		{
			AddExternalTypeUserDefinedAttributes(line);
			return;
		}
		// Attributes are looked up by the member ID's string form; a null result writes nothing.
		PEDictionary<string, string> attributeValues = base.Declaration.UDAManager.GetAttributeValues(line.MemberID.ToString());
		if (attributeValues != null)
		{
			AddUserDefinedAttributes(attributeValues);
		}
	}

	private void AddUserDefinedAttributes(PEDictionary<string, string> attributes)
	{
		foreach (KeyValuePair<string, string> item in attributes)
		{
			// Only attributes whose value differs from its default are written, each as its key
			// followed by its value.
			if (UdaDefaultValues[item.Key] != item.Value)
			{
				base.DataSink.AddString(item.Key);
				base.DataSink.AddString(item.Value);
			}
		}
	}

	private void AddExternalTypeUserDefinedAttributes(ILine line)
	{
		// For external types, attributes are grouped per member path in sorted order. A path is
		// written only if at least one of its attributes differs from the default, and its
		// key/value pairs follow it.
		SortedDictionary<string, AttributeProperties> userDefinedAttributesSortedByMemberPath = GetUserDefinedAttributesSortedByMemberPath(line);
		foreach (KeyValuePair<string, AttributeProperties> item in userDefinedAttributesSortedByMemberPath)
		{
			PEDictionary<string, string> pEDictionary = new PEDictionary<string, string>();
			foreach (KeyValuePair<string, Property> property in item.Value.Properties)
			{
				string value = property.Value.Value;
				if (UdaDefaultValues[property.Key] != value)
				{
					pEDictionary[property.Key] = value;
				}
			}
			if (pEDictionary.Count != 0)
			{
				base.DataSink.AddString(item.Key);
				AddUserDefinedAttributes(pEDictionary);
			}
		}
	}

	private void AddValues(ILine line)
	{
		// Lines inside an array write no values of their own; the enclosing array line writes all
		// of them through AddStructuralTypeValues.
		if (IsInsideArray(line))
		{
			return;
		}
		// Lines with children, except DTL, and all arrays write the sorted values of their
		// sub-members. DTL and elementary lines write only their own value.
		if ((line.ChildrenPart != null && line.TypeData.OperandType != TypeClass.Dtl) || line.TypeData.IsArray)
		{
			AddStructuralTypeValues(line);
			return;
		}
		AddMemberValues(line);
	}

	private static bool IsInsideArray(ILineContainer line)
	{
		// A member ID with indices is an array element itself; otherwise the parent chain is
		// searched for an array.
		if (line.MemberID.HasIndices)
		{
			return true;
		}
		for (ILine parent = line.Parent as ILine; parent != null; parent = parent.Parent as ILine)
		{
			if (parent.TypeData.IsArray)
			{
				return true;
			}
		}
		return false;
	}

	private void AddMemberValues(ILine line)
	{
		IValuePartManager valueAccess = base.Declaration.ValueAccess;
		// Only the line's own value is used, not inherited ones; when there is none, nothing is
		// written.
		Value ownValueOnly = valueAccess.GetOwnValueOnly(line.MemberID);
		if (ownValueOnly != null)
		{
			base.DataSink.AddString(GetValueDisplay(ownValueOnly));
		}
	}

	private void AddStructuralTypeValues(ILine line)
	{
		IEnumerable<KeyValuePair<string, string>> valuesSorted = GetValuesSorted(line);
		foreach (KeyValuePair<string, string> keyValuePair in valuesSorted)
		{
			base.DataSink.AddString(keyValuePair.Key);
			base.DataSink.AddString(keyValuePair.Value);
		}
	}

	private static string GetIndicesString(IMember member)
	{
		// The NoClone accessor gives the member's own arrays, so they are only read here. Each
		// index group is appended in order to build the key.
		int[][] indicesNoClone = member.MemberID.IndicesNoClone;
		if (indicesNoClone == null)
		{
			throw new BlockInterfaceException("array without indices");
		}
		StringBuilder stringBuilder = new StringBuilder();
		int[][] indices = indicesNoClone;
		for (int i = 0; i < indices.Length; i++)
		{
			int[] ia = indices[i];
			MemberIdUtilities.AppendArray(stringBuilder, ia);
		}
		return stringBuilder.ToString();
	}

	private IEnumerable<KeyValuePair<string, string>> GetValuesSorted(ILine line)
	{
		// The call collects every stored value at or below the line's member ID path, keyed by ID
		// path string; the pair array is sized for all of them.
		IDictionary<string, Value> valuesByMatchingIdPath = base.Declaration.ValueAccess.GetValuesByMatchingIdPath(line.MemberID, true);
		KeyValuePair<string, string>[] pairs = new KeyValuePair<string, string>[valuesByMatchingIdPath.Count];
		ChangeState currentChangeState = base.Declaration.BlockLogicObject.CurrentChangeState;
		FastFindDataView fastFindDataView = new FastFindDataView(Declaration, ViewElements.MemberAndAttributesAndValue);
		int pairCount = 0;
		// Arrays of elementary type are keyed by index string instead of by name path, except for
		// bulk values and for an FC's own array member.
		bool keyByIndices = line.TypeData.IsArray && TypeDataUtilities.IsElementary((ITypeData)line.TypeData);
		foreach (KeyValuePair<string, Value> item in valuesByMatchingIdPath)
		{
			Member member = fastFindDataView.Find(item.Key);
			if ((MemberContainer)(object)member == (MemberContainer)null)
			{
				// A value without a matching member throws only in the RuntimeModified change
				// state; in any other state it is dropped silently.
				if (currentChangeState == ChangeState.RuntimeModified)
				{
					ILine line2 = Declaration.LookupPath(new MemberID(item.Key));
					throw new BlockInterfaceException($"{Declaration}:alive{Declaration.IsAlive}: value for non existing member - id {item.Key} found line:{line2}");
				}
			}
			else
			{
				// Values of members that are not user visible are skipped and take no slot.
				if (!member.IsUserVisible)
				{
					continue;
				}
				Value value = item.Value;
				string key;
				if (!keyByIndices || (line.MemberID == member.MemberID && Declaration.BlockType == BlockClass.FC) || value.IsBulkValue)
				{
					key = GetCompleteMemberName(member);
				}
				else
				{
					key = GetIndicesString(member);
				}
				// Bulk values use their raw string value; other values go through GetValueDisplay.
				string item2 = (value.IsBulkValue ? value.GetStringValue() : GetValueDisplay(value));
				pairs[pairCount++] = Misc.MakePair(key, item2);
			}
		}
		// Only the first pairCount slots are sorted and returned; the rest stay empty because hidden or
		// missing members were skipped.
		Array.Sort(pairs, 0, pairCount, this);
		return pairs.Take(pairCount);
	}

	private string GetValueDisplay(Value value)
	{
		ConstantValue constantValue = value as ConstantValue;
		// Named-value constants are shown through the constant display provider; all other values
		// use their own display text.
		if (constantValue != null && constantValue.ConstantKind == ConstantKind.NamedValue)
		{
			return ConstantDisplayStringProvider.GetDisplay(Declaration, value);
		}
		return value.DisplayText;
	}

	int IComparer<KeyValuePair<string, string>>.Compare(KeyValuePair<string, string> x, KeyValuePair<string, string> y)
	{
		// string.Compare without options compares using the current culture.
		return string.Compare(x.Key, y.Key);
	}

	private SortedDictionary<string, AttributeProperties> GetUserDefinedAttributesSortedByMemberPath(ILine line)
	{
		SortedDictionary<string, AttributeProperties> sortedDictionary = new SortedDictionary<string, AttributeProperties>();
		IEnumerable<KeyValuePair<string, AttributeProperties>> enumerable = base.Declaration.UDAManager.EnumerateDataByMatchingIdPath<AttributeProperties>(line.MemberID.ToString());
		// Array lines resolve attribute members in the structural view; all other lines use the
		// data view.
		MemberView memberView = (line.TypeData.IsArray ? StructuralView : DataView);
		foreach (KeyValuePair<string, AttributeProperties> item in enumerable)
		{
			Member member = memberView.FindPrivate(new MemberID(item.Key));
			if ((MemberContainer)(object)member == (MemberContainer)null)
			{
				// An attribute entry whose member cannot be found in the view throws.
				throw new BlockInterfaceException("UDAs for non existing member");
			}
			string completeMemberName = GetCompleteMemberName(member);
			// SortedDictionary.Add throws if two entries map to the same complete member name.
			sortedDictionary.Add(completeMemberName, item.Value);
		}
		return sortedDictionary;
	}
}
