/*
 * Compares one block-interface member against its counterpart and records differences as conflict
 * flags on both sides. Equivalent clears earlier flags and runs the enabled checks in a fixed
 * order: data type, string length, initial value, retain, user attributes, HMI, local id, set
 * point and comment. It stops at the first check that fails, and otherwise checks the name and
 * reapplies a saved position conflict. Children builds fresh comparisons for nested members, using
 * the array variant for array members. The reporter later reads the recorded flags and the name of
 * the differing user attribute to build its message.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Welrator.Lang.BlockInterface.Online.Compare
{
	internal class InterfaceItemComparison : BaseComparison
	{
		/// <summary>
		/// Cached identifier list, built on the first read of UniqueIdentifier and never rebuilt.
		/// </summary>
		private IList<object> m_UId;

		/// <summary>
		/// Culture whose comment text is compared; its name is also passed into report messages.
		/// </summary>
		private readonly CultureInfo m_CompareCulture;

		public InterfaceItemComparison(IMember item, NameObjectCollection options, CultureInfo compareCulture) : base(options)
		{
			InterfaceItem = item;
			m_CompareCulture = compareCulture;
		}

		internal IMember InterfaceItem { get; }

		/// <summary>
		/// Key of the user attribute whose values differed, set by the UDA comparison and read when
		/// the message text is built.
		/// </summary>
		internal string ChangedUdaName { get; private set; }

		public override List<IBaseComparison> Children
		{
			get
			{
				// A member without a children list yields null rather than an empty list.
				if (InterfaceItem.Children == null)
				{
					return null;
				}
				// A new list of new comparison objects is built on each read, so flags stored on
				// children do not persist between reads.
				List<IBaseComparison> childComparisons = new List<IBaseComparison>();
				foreach (IMember item in InterfaceItem.Children)
				{
					NameObjectCollection options = Options;
					// Array members get the array-specific comparison; all others use this class.
					InterfaceItemComparison childComparison = (((IMemberBase)item).TypeData.IsArray ? new ArrayInterfaceItemComparison(item, options, m_CompareCulture) : new InterfaceItemComparison(item, options, m_CompareCulture));
					childComparisons.Add(childComparison);
				}
				return childComparisons;
			}
		}

		public override bool Equivalent(IBaseComparison evaluateTo, bool classicOnline)
		{
			// A position conflict is saved before clearing so it can be reapplied at the end, but
			// only if no other check sets a conflict.
			bool hadPositionConflict = Conflict.HasFlag(Reporter.ConflictType.Position);
			// Both sides are cleared so flags from an earlier comparison do not leak into this
			// result; the other side is cleared only when it is an InterfaceItemComparison.
			ClearConflict();
			InterfaceItemComparison interfaceItemComparison = evaluateTo as InterfaceItemComparison;
			if (interfaceItemComparison == null)
			{
				return false;
			}
			interfaceItemComparison.ClearConflict();
			// When the data type check fails the remaining checks are skipped, and the DataType
			// flag it set makes the result false.
			if (this.CheckDataType(interfaceItemComparison, classicOnline))
			{
				// Each failing check below has set its flag on both sides, so returning Conflict
				// == 0 yields false and the later checks are not run.
				if (HasOption("CheckDataTypes") && !this.CheckStringLength(interfaceItemComparison))
				{
					return Conflict == 0;
				}
				if (HasOption("CheckInitialValues") && !CheckValue(interfaceItemComparison))
				{
					return Conflict == 0;
				}
				if (HasOption("CheckRetainAttributes") && !CheckRemanence(interfaceItemComparison))
				{
					return Conflict == 0;
				}
				if (HasOption("CheckUDAs") && !CheckUDAs(interfaceItemComparison))
				{
					return Conflict == 0;
				}
				if (HasOption("CheckHMI") && !CheckHMI(interfaceItemComparison))
				{
					return Conflict == 0;
				}
				if (HasOption("CheckLocalId") && !CheckLocalId(interfaceItemComparison))
				{
					return Conflict == 0;
				}
				if (HasOption("CheckSetPoint") && !CheckSetPoint(interfaceItemComparison))
				{
					return Conflict == 0;
				}
				// The comment check runs without an option test here because it tests
				// CheckParameterComment itself.
				if (!CheckComment(interfaceItemComparison))
				{
					return Conflict == 0;
				}
				// A name difference is recorded but does not end the comparison early; it is the
				// last check.
				if (HasOption("CheckParameterNames") && !CheckMemberName(interfaceItemComparison))
				{
					SetConflict(interfaceItemComparison.SetConflict(Reporter.ConflictType.Name));
				}
			}
			// Example: a member that only moved keeps hadPositionConflict true with Conflict 0, so
			// Position is set again on both sides and the result is false.
			if (hadPositionConflict && Conflict == 0)
			{
				SetConflict(interfaceItemComparison.SetConflict(Reporter.ConflictType.Position));
			}
			return Conflict == 0;
		}

		public override object UniqueIdentifier
		{
			get
			{
				// The conflict cell name is captured at first access, so later conflict changes do
				// not alter the identifier.
				if (m_UId == null)
				{
					m_UId = new PEList<object>
					{
						InterfaceItem,
						GetConflictCellName()
					};
					if (InterfaceItem != null)
					{
						m_UId.Add(InterfaceItem.MemberID.ToString());
					}
				}
				return m_UId;
			}
		}

		public string CompareCulture
		{
			get
			{
				return m_CompareCulture.Name;
			}
		}

		public override string ToString()
		{
			return base.ToString() + " : " + ((InterfaceItem != null) ? InterfaceItem.ToString() : null);
		}

		public bool CheckMemberName(InterfaceItemComparison rhs)
		{
			return InterfaceItem.Name == rhs.InterfaceItem.Name;
		}

		public bool CheckMemberId(InterfaceItemComparison rhs)
		{
			return InterfaceItem.MemberID == rhs.InterfaceItem.MemberID;
		}

		/// <summary>
		/// An HMI-accessible difference is reported alone; visible and read-only differences are
		/// both checked and may both be flagged.
		/// </summary>
		private bool CheckHMI(InterfaceItemComparison rhs)
		{
			if (InterfaceItem.IsHmiAccessible != rhs.InterfaceItem.IsHmiAccessible)
			{
				SetConflict(rhs.SetConflict(Reporter.ConflictType.HmiAccessible));
				return false;
			}
			bool result = true;
			if (InterfaceItem.IsHmiVisible != rhs.InterfaceItem.IsHmiVisible)
			{
				SetConflict(rhs.SetConflict(Reporter.ConflictType.HmiVisible));
				result = false;
			}
			if (InterfaceItem.IsHmiReadonly != rhs.InterfaceItem.IsHmiReadonly)
			{
				SetConflict(rhs.SetConflict(Reporter.ConflictType.HmiReadonly));
				result = false;
			}
			return result;
		}

		private bool CheckRemanence(InterfaceItemComparison rhs)
		{
			// When global remanence applies, the retain setting comes from the member view's
			// property instead of the member's own Remanence.
			ParameterArea parameterArea = (Utilities.UseGlobalRemanence(InterfaceItem) ? InterfaceItemComparison.GetGlobalRemanence(InterfaceItem.MemberView) : InterfaceItem.Remanence);
			ParameterArea otherParameterArea = (Utilities.UseGlobalRemanence(rhs.InterfaceItem) ? InterfaceItemComparison.GetGlobalRemanence(rhs.InterfaceItem.MemberView) : rhs.InterfaceItem.Remanence);
			if (parameterArea.Equals(otherParameterArea))
			{
				return true;
			}
			SetConflict(rhs.SetConflict(Reporter.ConflictType.RetainAttribute));
			return false;
		}

		private static ParameterArea GetGlobalRemanence(IMemberView view)
		{
			// Only a boolean true value means Retain; false, a missing value or any other value
			// gives NonRetain.
			if (!true.Equals(((IMemberBase)view).GetPropertyContainer()["PlcLanguages.BlockInterfaceService.Remanence"].PropertyValue))
			{
				return ParameterArea.NonRetain;
			}
			return ParameterArea.Retain;
		}

		private bool CheckSetPoint(InterfaceItemComparison rhs)
		{
			if (InterfaceItem.SetPoint == rhs.InterfaceItem.SetPoint)
			{
				return true;
			}
			SetConflict(rhs.SetConflict(Reporter.ConflictType.SetPoint));
			return false;
		}

		private bool CheckValue(InterfaceItemComparison rhs)
		{
			Value valueContent = InterfaceItem.GetValueContent(ValueSource.All);
			Value otherValueContent = rhs.InterfaceItem.GetValueContent(ValueSource.All);
			// Special case: this side has an initial value, the other has none, its type is an
			// alarm or a multi-instance library type, and its declaration does not support alarms;
			// this is flagged as ExternalTypeInitialValue instead of InitialValue.
			if (valueContent != null && otherValueContent == null && (TypeDataUtilities.IsAlarm(rhs.InterfaceItem.TypeData) || (rhs.InterfaceItem.TypeData.IsMultiInstance && rhs.InterfaceItem.TypeData.IsLibraryType)) && !Utilities.GetDeclaration(rhs.InterfaceItem).Features.SupportsAlarms)
			{
				SetConflict(rhs.SetConflict(Reporter.ConflictType.ExternalTypeInitialValue));
				return false;
			}
			TypeClass operandType = InterfaceItem.TypeData.OperandType;
			// Alarm operand types always pass the value check; other types are compared through
			// CompleteComparer using this item's operand type.
			if (OperandTypeUtilites.IsAlarm(operandType) || CompleteComparer.CompareStringValues(InterfaceItem, valueContent, otherValueContent, operandType))
			{
				return true;
			}
			SetConflict(rhs.SetConflict(Reporter.ConflictType.InitialValue));
			return false;
		}

		private bool CheckUDAs(InterfaceItemComparison rhs)
		{
			PEDictionary<string, string> udaValues = Utilities.GetUDAValues(InterfaceItem);
			PEDictionary<string, string> otherUdaValues = Utilities.GetUDAValues(rhs.InterfaceItem);
			// Null and empty dictionaries are treated alike.
			bool noUdaValues = udaValues == null || udaValues.Count == 0;
			bool noOtherUdaValues = otherUdaValues == null || otherUdaValues.Count == 0;
			if (noUdaValues)
			{
				// With no values here, only the other side's keys are checked, through the
				// attribute services.
				return noOtherUdaValues || this.CompareUdaValues(rhs, otherUdaValues);
			}
			if (noOtherUdaValues)
			{
				return this.CompareUdaValues(rhs, udaValues);
			}
			// The larger dictionary drives the loop, and with equal counts this side's does.
			// Example: 1 key here and 3 there iterates the 3 other keys, reading any key missing
			// here through the services.
			if (udaValues.Count < otherUdaValues.Count)
			{
				return this.CompareUdaValues(rhs, otherUdaValues, udaValues);
			}
			return this.CompareUdaValues(rhs, udaValues, otherUdaValues);
		}

		/// <summary>
		/// Reads each key's value from both members' attribute services and stops at the first
		/// difference, recording its name and a Udas conflict.
		/// </summary>
		private bool CompareUdaValues(InterfaceItemComparison rhs, IDictionary<string, string> udaValues)
		{
			IUserAttributeService service = InterfaceItem.GetService<IUserAttributeService>();
			IUserAttributeService otherService = rhs.InterfaceItem.GetService<IUserAttributeService>();
			foreach (string udaName in udaValues.Keys)
			{
				string attributeValue = service.GetAttributeValue(udaName);
				string otherAttributeValue = otherService.GetAttributeValue(udaName);
				if (!CompleteComparer.CompareString(attributeValue, otherAttributeValue))
				{
					ChangedUdaName = udaName;
					SetConflict(rhs.SetConflict(Reporter.ConflictType.Udas));
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Walks lUdaValues; keys also in rUdaValues are compared directly, others are read from
		/// both attribute services, and the first difference sets ChangedUdaName and the Udas
		/// conflict.
		/// </summary>
		private bool CompareUdaValues(InterfaceItemComparison rhs, IDictionary<string, string> lUdaValues, IDictionary<string, string> rUdaValues)
		{
			foreach (KeyValuePair<string, string> keyValuePair in lUdaValues)
			{
				string otherValue;
				if (rUdaValues.TryGetValue(keyValuePair.Key, out otherValue))
				{
					if (!CompleteComparer.CompareString(keyValuePair.Value, otherValue))
					{
						this.ChangedUdaName = keyValuePair.Key;
						this.SetConflict(rhs.SetConflict(Reporter.ConflictType.Udas));
						return false;
					}
				}
				else
				{
					IUserAttributeService service = this.InterfaceItem.GetService<IUserAttributeService>();
					IUserAttributeService otherService = rhs.InterfaceItem.GetService<IUserAttributeService>();
					string attributeValue = service.GetAttributeValue(keyValuePair.Key);
					string otherAttributeValue = otherService.GetAttributeValue(keyValuePair.Key);
					if (!CompleteComparer.CompareString(attributeValue, otherAttributeValue))
					{
						this.ChangedUdaName = keyValuePair.Key;
						this.SetConflict(rhs.SetConflict(Reporter.ConflictType.Udas));
						return false;
					}
				}
			}
			return true;
		}

		internal string GetChangedUdaDisplayName()
		{
			// Meant for use after a Udas conflict has set ChangedUdaName; the service turns that
			// key into its display name.
			IUserAttributeService service = InterfaceItem.GetService<IUserAttributeService>();
			return service.GetAttributeDisplayName(ChangedUdaName);
		}

		public void SetChildrenConflict(InterfaceItemComparison rhs)
		{
			SetConflict(rhs.SetConflict(Reporter.ConflictType.Children));
		}

		internal bool CheckComment(InterfaceItemComparison rhs)
		{
			if (!HasOption("CheckParameterComment"))
			{
				return true;
			}
			CoreTextAttribute comments = InterfaceItem.GetComments(CommentSource.Member, false);
			CoreTextAttribute otherComments = rhs.InterfaceItem.GetComments(CommentSource.Member, false);
			// A missing comment object or missing text in the compare culture counts as an empty
			// string, so absent and empty comments are equal.
			string comment = ((((comments != null) ? comments[m_CompareCulture] : null) != null) ? comments[m_CompareCulture] : string.Empty);
			string otherComment = ((((otherComments != null) ? otherComments[m_CompareCulture] : null) != null) ? otherComments[m_CompareCulture] : string.Empty);
			if (comment == otherComment)
			{
				return true;
			}
			SetConflict(rhs.SetConflict(Reporter.ConflictType.Comment));
			return false;
		}

		internal virtual bool CheckTypes(InterfaceItemComparison memberNavigator, InterfaceItemComparison otherMemberNavigator, bool classicOnline)
		{
			return this.CheckTypes(memberNavigator.InterfaceItem.TypeData, otherMemberNavigator.InterfaceItem.TypeData, classicOnline);
		}

		internal virtual bool CheckTypes(ITypeData lType, ITypeData rType, bool classicOnline)
		{
			// An array type never matches a non-array type.
			if ((lType.ArrayDimensions == null) ^ (rType.ArrayDimensions == null))
			{
				return false;
			}
			if (lType.RefTo != rType.RefTo)
			{
				return false;
			}
			// Display names are compared only outside classic online mode and only when both types
			// are non-elementary.
			if (!classicOnline && !TypeDataUtilities.IsElementary(lType) && !TypeDataUtilities.IsElementary(rType) && !lType.DisplayName.Equals(rType.DisplayName))
			{
				return false;
			}
			return InterfaceItemComparison.CheckTypes(lType.OperandType, rType.OperandType);
		}

		/// <summary>
		/// Matching is one-directional: an alarm left type also accepts MC7_ALARM, and TypeMCDT on
		/// the left accepts MC7_BLOCKID. Example: TypeMCDT against MC7_BLOCKID is true, MC7_BLOCKID
		/// against TypeMCDT is false.
		/// </summary>
		internal static bool CheckTypes(TypeClass lType, TypeClass rType)
		{
			if (lType == rType)
			{
				return true;
			}
			if (OperandTypeUtilites.IsAlarm(lType))
			{
				return rType == TypeClass.MC7_ALARM;
			}
			return lType == TypeClass.TypeMCDT && rType == TypeClass.MC7_BLOCKID;
		}

		internal virtual bool CheckDataType(InterfaceItemComparison rhs, bool classicOnline)
		{
			if (!HasOption("CheckDataTypes"))
			{
				return true;
			}
			IMember interfaceItem = InterfaceItem;
			IMember otherInterfaceItem = rhs.InterfaceItem;
			// A missing member on either side is not counted as a data type conflict.
			if (interfaceItem == null || otherInterfaceItem == null)
			{
				return true;
			}
			// The overlay flag must also agree; the type check is virtual, so derived comparisons
			// can replace it.
			if (interfaceItem.IsOverlayMember == otherInterfaceItem.IsOverlayMember && this.CheckTypes(this, rhs, classicOnline))
			{
				return true;
			}
			SetConflict(rhs.SetConflict(Reporter.ConflictType.DataType));
			return false;
		}

		private bool CheckStringLength(InterfaceItemComparison rhs)
		{
			Siemens.Welrator.Lang.BlockInterface.Common.ITypeDataPrivate typeDataPrivate = (Siemens.Welrator.Lang.BlockInterface.Common.ITypeDataPrivate)InterfaceItem.TypeData;
			// Only string types have a length to compare, and the string test is made on this side
			// only.
			if (!typeDataPrivate.IsAnyString)
			{
				return true;
			}
			Common._TypeDataImpl.Boundary stringLength = typeDataPrivate.StringLength;
			Common._TypeDataImpl.Boundary otherStringLength = ((Siemens.Welrator.Lang.BlockInterface.Common.ITypeDataPrivate)rhs.InterfaceItem.TypeData).StringLength;
			// Lengths match when both are unset or both are set and equal; one set and one unset
			// is a conflict.
			if (stringLength == null && otherStringLength == null)
			{
				return true;
			}
			if (stringLength != null && otherStringLength != null && stringLength.Equals(otherStringLength))
			{
				return true;
			}
			SetConflict(rhs.SetConflict(Reporter.ConflictType.StringLength));
			return false;
		}

		private bool CheckLocalId(InterfaceItemComparison rhs)
		{
			if (InterfaceItem.LocalId == rhs.InterfaceItem.LocalId)
			{
				return true;
			}
			SetConflict(rhs.SetConflict(Reporter.ConflictType.LocalId));
			return false;
		}

		private void ClearConflict()
		{
			// Child results are dropped too, so a new comparison starts with no child state.
			Conflict = 0;
			ChildrenResults = null;
		}

		private string GetConflictCellName()
		{
			if (Conflict == 0)
			{
				return string.Empty;
			}
			// A flags enum's ToString joins the set names with commas, so only the first name is
			// used; a single flag such as Comment gives "Comment".
			string[] conflictNames = Conflict.ToString().Split(new char[] { ',' });
			if (conflictNames.Length == 0)
			{
				return string.Empty;
			}
			return conflictNames[0];
		}

		/// <summary>
		/// Marks only this side, unlike the other setters, which mark both.
		/// </summary>
		public void SetTypeConflict()
		{
			SetConflict(Reporter.ConflictType.BlockType);
		}

		public void SetIntialValueConflict(InterfaceItemComparison interfaceItemComparison)
		{
			SetConflict(interfaceItemComparison.SetConflict(Reporter.ConflictType.InitialValue));
		}
	}
}
