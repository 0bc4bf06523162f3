/*
 * Compares a formal-side member tree with an actual-side member tree as part of a partial
 * syntax-check class, and builds the error records reported when they do not match.
 * CompareNavigatorItemCheckType decides by type class whether names, string lengths or child
 * members must agree, and walks child pairs through CompareNavigatorItem, which is defined
 * elsewhere in the class. Accessibility and memory-area rules are gathered per item by
 * GetNavigatorItemAccesibility and judged by CompareNavigatorItemAccesibility and
 * CheckAreaOfAccess. The remaining helpers turn member containers into full names, type names and
 * child counts for the ErrorInfo argument arrays. When the array-first-child flags are set, those
 * helpers describe an item's parent instead of the item.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Diagnostics;
using Siemens.Welrator.Lang.API.Common;
using Siemens.Welrator.Lang.API.CompilerParallel;
using Siemens.Welrator.Lang.API.CrossReference;
using Siemens.Welrator.Lang.API.CrossReference.Helpers;
using Siemens.Welrator.Lang.API.NamedValueType;
using Siemens.Welrator.Lang.API.PLRegEx.Container;
using Siemens.Welrator.Lang.API.Platform;
using Siemens.Welrator.Lang.API.Platform.Container;
using Siemens.Welrator.Lang.API.Platform.Extension;
using Siemens.Welrator.Lang.API.PLInterface;
using Siemens.Welrator.Lang.API.PLInternal;
using Siemens.Welrator.Lang.API.RegEx.DOLExternal.Context;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal.Check;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal.Dclh;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal.DebugInfo;
using Siemens.Welrator.Lang.BlockLogic.DOLInternal.Check;
using Siemens.Welrator.Lang.BlockLogic.Internal;
using Siemens.Welrator.Lang.Common.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck;
using Siemens.Welrator.Lang.FLDiagram.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.SyntaxCheck;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.View;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.Internal.Ident;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.ModelGeneric.Container;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.TypeMultilinguality;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
using Siemens.Welrator.Lang.ProDiagSv.DOLExternal;
using Siemens.Welrator.Lang.RegEx.DOLExternal.Context;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.MC7plus;
using Siemens.Welrator.PlcLanguages.FLDiagram.DOL.Check.SyntaxCheck;
using Siemens.Welrator.PlcLanguages.FLDiagram.SyntaxCheck;
using Siemens.Welrator.PlcLanguages.int32_t;
using Siemens.Welrator.PlcLanguages.MC7plus.External;
using Siemens.Welrator.PlcLanguages.MC7plus.Internal;
using Siemens.Welrator.PlcLanguages.Model;
using Siemens.Welrator.PlcLanguages.NamedValueTypes;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Platform;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.TypeSystem;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	public partial class SyntaxCheck : ISyntaxCheck, IDisposable, ISyntaxCheckInternal, IDlc, ISyntaxCheckParserSupplier
	{
		/// <summary>
		/// Returns true when the two sides are type-compatible for the given type class; unhandled
		/// type classes pass at once. On some false returns errorInfo stays default: a StUdt on
		/// either side, a member-count mismatch involving type class 37, or a runtime-id mismatch
		/// under the Compare rule.
		/// </summary>
		private bool CompareNavigatorItemCheckType(int uid, ISplSwType formalSideType, ISplSwType actualSideType, IMemberContainer formalSideNavItem, IMemberContainer actualSideNavItem, GateCheckExceptionRule gateException, PinDirection pinDir, bool isInterfaceAccess, bool isFormalSideSymbolicOnly, bool isActualSideSymbolicOnly, bool isParentArray, bool needAreaCheckOfParam, IList<DataTypeConditions> dataTypeConditionsList, bool formalSideArrayFirstChildUsed, bool actualSideArrayFirstChildUsed, out ErrorInfo errorInfo)
		{
			errorInfo = default(ErrorInfo);
			bool compareMembers = false;
			switch (formalSideType.TypeClass)
			{
			case (TypeClass)37:
			case (TypeClass)39:
			case (TypeClass)45:
			case (TypeClass)46:
				// Equal names end the check here; only differently named user types go on to a
				// member-by-member comparison.
				if (!IdentInfo.IsNameEqual(formalSideType.Name, actualSideType.Name))
				{
					if (this.IsStUdt(formalSideNavItem) || this.IsStUdt(actualSideNavItem))
					{
						return false;
					}
					// IsUserTypeSupported may fill errorInfo, which is passed on unchanged when it
					// refuses.
					if (!this.IsUserTypeSupported(uid, formalSideNavItem, formalSideType.TypeClass, actualSideNavItem, actualSideType.TypeClass, out errorInfo))
					{
						return false;
					}
					compareMembers = true;
				}
				break;
			// Type class 17 always compares members, even when names match, unless the actual side
			// is a StUdt.
			case (TypeClass)17:
				if (this.IsStUdt(actualSideNavItem))
				{
					return false;
				}
				compareMembers = true;
				break;
			case (TypeClass)19:
			case (TypeClass)62:
				// For type classes 19 and 62 only the string length is checked. If that check
				// fails without naming an error, a generic mismatch error describing both items is
				// produced instead.
				if (!IdentInfo.CompareNavigatorItemCheckStringLength(uid, formalSideNavItem, actualSideNavItem, isFormalSideSymbolicOnly, isActualSideSymbolicOnly, isParentArray, out errorInfo))
				{
					if (errorInfo.BlockLogicError == BlockLogicError.NONE)
					{
						errorInfo = this.GenerateErrorForCompareNavigator(uid, formalSideNavItem, actualSideNavItem, formalSideArrayFirstChildUsed, actualSideArrayFirstChildUsed);
					}
					return false;
				}
				break;
			}
			if (compareMembers)
			{
				// A section may only be matched against a side with the same symbolic-only
				// setting. For example, a formal section that is symbolic-only against an actual
				// side that is not yields BL_CHECK_1032.
				if ((formalSideNavItem.IsSection || actualSideNavItem.IsSection) && isFormalSideSymbolicOnly != isActualSideSymbolicOnly)
				{
					errorInfo = new ErrorInfo(uid, BlockLogicError.BL_CHECK_1032, Array.Empty<object>());
					return false;
				}
				// Both children lists are indexed pairwise below, so a missing list on either side
				// counts as a mismatch.
				if (formalSideNavItem.Children == null || actualSideNavItem.Children == null)
				{
					errorInfo = this.GenerateErrorForCompareNavigator(uid, formalSideNavItem, actualSideNavItem, formalSideArrayFirstChildUsed, actualSideArrayFirstChildUsed);
					return false;
				}
				if (formalSideNavItem.Children.Count != actualSideNavItem.Children.Count)
				{
					// A count mismatch where either side has type class 37 still fails, but
					// errorInfo is left default. In every other case the error reports the items'
					// own child counts, because useFirstChildNameOnly is true.
					if (actualSideType.TypeClass != (TypeClass)37 && formalSideType.TypeClass != (TypeClass)37)
					{
						errorInfo = this.GenerateErrorForCompareNavigatorCountMember(uid, formalSideNavItem, actualSideNavItem, formalSideArrayFirstChildUsed, actualSideArrayFirstChildUsed, true);
					}
					return false;
				}
				// Children are compared by position, not by name. The recursion passes
				// isParentArray and the symbolic flags on, but does not pass the first-child
				// flags.
				for (int i = 0; i < formalSideNavItem.Children.Count; i++)
				{
					if (!this.CompareNavigatorItem(uid, (IMemberContainer)formalSideNavItem.Children[i], (IMemberContainer)actualSideNavItem.Children[i], gateException, pinDir, isInterfaceAccess, isFormalSideSymbolicOnly, isActualSideSymbolicOnly, isParentArray, needAreaCheckOfParam, dataTypeConditionsList, out errorInfo))
					{
						return false;
					}
				}
				// Under the Compare gate rule, structurally equal members are still rejected when
				// their current runtime ids differ.
				if (gateException == GateCheckExceptionRule.Compare && this.GetCurrentRIdFromIdent(formalSideNavItem) != this.GetCurrentRIdFromIdent(actualSideNavItem))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Prefers the Rid of a referenced software type. For a section with a parent it uses the
		/// parent's type data, and otherwise the item's own type data.
		/// </summary>
		private RId2 GetCurrentRIdFromIdent(IMemberContainer memberContainer)
		{
			ISplReferenceType splReferenceType = memberContainer.SplType as ISplReferenceType;
			if (splReferenceType != null)
			{
				if (splReferenceType is ISplSwType)
				{
					ISplSwType splSwType = (ISplSwType)splReferenceType.ReferencedType;
					return new RId2(splSwType.Rid);
				}
			}
			IMemberContainer parent;
			if (memberContainer.IsSection && (parent = memberContainer.Parent) != null)
			{
				return parent.TypeData.GetCurrentRId();
			}
			return memberContainer.TypeData.GetCurrentRId();
		}

		/// <summary>
		/// Returns true at once only when both sides agree on private, read-only and a non-zero
		/// area. Otherwise each failing rule overwrites errorInfo, so the last failure wins: area
		/// mismatch over private over read-only.
		/// </summary>
		private bool CompareNavigatorItemAccesibility(int uid, IMemberContainer formalSideNavItem, IMemberContainer actualSideNavItem, PinDirection formalSideDirection, bool isInterfaceAccess, bool needAreaCheckOfParam, IList<DataTypeConditions> dataTypeConditionsList, out ErrorInfo errorInfo)
		{
			errorInfo = default(ErrorInfo);
			bool result = true;
			bool privateSeen = false;
			bool readOnlySeen = false;
			bool privateSeen2;
			bool readOnlySeen2;
			ParameterArea parameterArea2;
			this.GetNavigatorItemAccesibility(formalSideNavItem, needAreaCheckOfParam, out privateSeen2, out readOnlySeen2, out parameterArea2);
			ParameterArea parameterArea3;
			this.GetNavigatorItemAccesibility(actualSideNavItem, needAreaCheckOfParam, out privateSeen, out readOnlySeen, out parameterArea3);
			// An area of zero, for example when needAreaCheckOfParam is false, never takes this
			// shortcut. The item then falls through to the individual checks below.
			if (privateSeen2 == privateSeen && readOnlySeen2 == readOnlySeen && parameterArea2 == parameterArea3 && parameterArea2 != 0 && parameterArea3 != 0)
			{
				return true;
			}
			// A read-only actual side is only an error when the formal side is not an Input pin.
			// The IgnoreAccessibilityCheck condition suppresses the error.
			if (result && readOnlySeen && formalSideDirection != PinDirection.Input && !dataTypeConditionsList.Contains(DataTypeConditions.IgnoreAccessibilityCheck))
			{
				result = false;
				errorInfo = new ErrorInfo(uid, BlockLogicError.BL_PARSE_11AC, Array.Empty<object>());
			}
			// Private actual members are allowed only through interface access or when
			// IgnoreAccessibilityCheck is present.
			if (privateSeen && !isInterfaceAccess && !dataTypeConditionsList.Contains(DataTypeConditions.IgnoreAccessibilityCheck))
			{
				result = false;
				errorInfo = new ErrorInfo(uid, BlockLogicError.BL_PARSE_11AB, Array.Empty<object>());
			}
			// A differing area counts only when both areas are known, that is, non-zero.
			if (parameterArea2 != parameterArea3 && parameterArea2 != 0 && parameterArea3 != 0)
			{
				errorInfo = new ErrorInfo(uid, BlockLogicError.BL_CHECK_1032, Array.Empty<object>());
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Collects accessibility facts for one item. All outputs stay false or zero when the item
		/// is not an IMember or lacks parameter attributes.
		/// </summary>
		private void GetNavigatorItemAccesibility(IMemberContainer navItemContainer, bool needAreaCheckOfParam, out bool privateSeen, out bool readOnlySeen, out ParameterArea parameterArea)
		{
			privateSeen = false;
			readOnlySeen = false;
			parameterArea = 0;
			if (navItemContainer == null || !(navItemContainer is IMember))
			{
				return;
			}
			IMember member = (IMember)navItemContainer;
			IParameterAttributesInternal parameterAttributesInternal = (IParameterAttributesInternal)((IServiceProvider)member).GetService(typeof(IParameterAttributesInternal));
			if (member == null || parameterAttributesInternal == null)
			{
				return;
			}
			Accessibility accessibility = member.Accessibility;
			// Private covers Accessibility.Internal and the value 3. Read-only is only examined
			// when the item is not private, so at most one flag is set.
			if (accessibility == Accessibility.Internal || accessibility == (Accessibility)3)
			{
				privateSeen = true;
			}
			else if (parameterAttributesInternal != null && parameterAttributesInternal.IsCodeReadOnly)
			{
				readOnlySeen = true;
			}
			// The area is read only for non-section members, and only when requested.
			if (!member.IsSection && needAreaCheckOfParam)
			{
				// 255 acts as a sentinel for taking the remanence. A non-array keeps it. An array
				// of a user type is reset to it. An array of any other element type keeps its
				// element type, so its area stays zero.
				TypeClass elementType = (TypeClass)255;
				if (member.TypeData.IsArray)
				{
					elementType = member.TypeData.ElementType.OperandType;
					if (IdentInfo.IsUserType(elementType))
					{
						elementType = (TypeClass)255;
					}
				}
				if (elementType == (TypeClass)255)
				{
					parameterArea = member.Remanence;
				}
			}
		}

		/// <summary>
		/// True for the explicit combined condition. It is also true when both NoVariant and
		/// NoArrayOfStructuredTypes are present together; either one alone does not count.
		/// </summary>
		private bool CheckConditionsForReadOnlyPrivateInternalProtected(IList<DataTypeConditions> dataTypeConditionsList)
		{
			return dataTypeConditionsList.Contains(DataTypeConditions.NotAllowedPrivateProtectedInternalReadOnly) || (dataTypeConditionsList.Contains(DataTypeConditions.NoVariant) && dataTypeConditionsList.Contains(DataTypeConditions.NoArrayOfStructuredTypes));
		}

		/// <summary>
		/// Delegates the mapping and supplies the basic-or-symbol access-kind reduction as the
		/// callback.
		/// </summary>
		protected PinDirection ConvertCrossRefAccessKindToPinDirection(CrossRefAccessKind CrossRefAccessKind, GateCheckExceptionRule gateException)
		{
			return IdentInfoForSyntaxCheck.ConvertXRefAccessKindToPinDirection(CrossRefAccessKind, gateException, new Func<CrossRefAccessKind, bool, CrossRefAccessKind>(IdentXRefLocationUpdateForSymbolPathRequested.GetBasicOrAndSymbolCrossRefAccessKindAccessKind));
		}

		/// <summary>
		/// Only call-box gate rules on IMember pairs that pass the remanence precondition are
		/// examined. All other cases are accepted.
		/// </summary>
		private bool CheckAreaOfAccess(IList<DataTypeConditions> dataTypeConditionsList, GateCheckExceptionRule gateException, IMemberContainer formalSideMember, IMemberContainer actualSideMember)
		{
			if (formalSideMember != null && actualSideMember != null && (gateException == GateCheckExceptionRule.CallBox || gateException == GateCheckExceptionRule.CallBoxParam || gateException == GateCheckExceptionRule.LRefCallBoxParam) && IdentInfo.CheckRemanence(formalSideMember, dataTypeConditionsList) && formalSideMember is IMember && actualSideMember is IMember)
			{
				ParameterArea remanenceForCompiler = MemberUtilities.GetRemanenceForCompiler((IMember)formalSideMember);
				ParameterArea remanenceForCompiler2 = MemberUtilities.GetRemanenceForCompiler((IMember)actualSideMember);
				// Differing remanence fails only when one side has area value 1. Two different
				// areas that are both other than 1 are accepted.
				if (remanenceForCompiler != remanenceForCompiler2 && (remanenceForCompiler == (ParameterArea)1 || remanenceForCompiler2 == (ParameterArea)1))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Picks one error by priority: no formal item, then the Move rule, then the Compare rule,
		/// then a classic-PLC data block without an actual item, then the general mismatch. Move
		/// and Compare place the formal and actual type names in opposite order.
		/// </summary>
		private ErrorInfo GetCompareNavigatorError(int uid, IIdent ident, IMemberContainer actualSideNavItem, IMemberContainer formalSideNavItem, GateCheckExceptionRule gateException, string formalSideName)
		{
			ErrorInfo result = default(ErrorInfo);
			if (formalSideNavItem == null)
			{
				result = new ErrorInfo(uid, BlockLogicError.BL_PARSE_10E4, new object[]
				{
					ident.Display()
				});
			}
			else if (gateException == GateCheckExceptionRule.Move)
			{
				result = new ErrorInfo(uid, BlockLogicError.BL_CHECK_1019, new object[]
				{
					this.GetTypeNameFromNavItem(formalSideNavItem),
					IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, actualSideNavItem)
				});
			}
			else if (gateException == GateCheckExceptionRule.Compare)
			{
				result = new ErrorInfo(uid, BlockLogicError.BL_PARSE_1197, new object[]
				{
					IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, actualSideNavItem),
					this.GetTypeNameFromNavItem(formalSideNavItem)
				});
			}
			else if (actualSideNavItem == null && ident is IDBBlock && IECPLObject.PLC.IsClassicPLC)
			{
				result = new ErrorInfo(uid, BlockLogicError.BL_PARSE_10FD, new object[]
				{
					formalSideName
				});
			}
			else
			{
				result = new ErrorInfo(uid, BlockLogicError.BL_PARSE_1173, new object[]
				{
					IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, actualSideNavItem),
					this.GetTypeNameFromNavItem(formalSideNavItem),
					formalSideName
				});
			}
			return result;
		}

		/// <summary>
		/// Starts from the item's declared type name. For a block DB with a parent, the parent's
		/// name is used instead, and for a non-member item of base type 37 the external block
		/// logic's name is used when one exists.
		/// </summary>
		private string GetTypeNameFromNavItem(IMemberContainer member)
		{
			string typeName = member.TypeName;
			if (IdentInfo.IsBlockDB(member) && member.Parent != null)
			{
				typeName = member.Parent.Name;
				// When the parent is of base type 37, the external block logic's name overrides
				// the parent's name if it can be resolved.
				if (member.Parent.TypeData.BaseOperandType == (TypeClass)37)
				{
					IIECPLObject externalBlockLogic = member.Parent.TypeData.GetExternalBlockLogic();
					if (externalBlockLogic != null)
					{
						typeName = externalBlockLogic.Name;
					}
				}
			}
			else if (!(member is IMember) && member.TypeData.BaseOperandType == (TypeClass)37)
			{
				IIECPLObject externalBlockLogic2 = member.TypeData.GetExternalBlockLogic();
				if (externalBlockLogic2 != null)
				{
					typeName = externalBlockLogic2.Name;
				}
			}
			return typeName;
		}

		private ErrorInfo GenerateErrorForCompareNavigatorCountMember(int uid, IMemberContainer formalSideNavItem, IMemberContainer actualSideNavItem)
		{
			return this.GenerateErrorForCompareNavigatorCountMember(uid, formalSideNavItem, actualSideNavItem, false, false, false);
		}

		/// <summary>
		/// Builds a BL_CHECK_1060 error with the actual side's name and child count first, then the
		/// formal side's. Names always follow the first-child flags. With useFirstChildNameOnly the
		/// counts come from the items themselves, not from their parents.
		/// </summary>
		private ErrorInfo GenerateErrorForCompareNavigatorCountMember(int uid, IMemberContainer formalSideNavItem, IMemberContainer actualSideNavItem, bool formalSideArrayFirstChildUsed, bool actualSideArrayFirstChildUsed, bool useFirstChildNameOnly)
		{
			string navItemFullName = this.GetNavItemFullName(formalSideNavItem, formalSideArrayFirstChildUsed);
			string navItemFullName2 = this.GetNavItemFullName(actualSideNavItem, actualSideArrayFirstChildUsed);
			string formalSideCount = "";
			string actualSideCount = "";
			if (useFirstChildNameOnly)
			{
				formalSideCount = this.GetNavItemCountOfChild(formalSideNavItem, false);
				actualSideCount = this.GetNavItemCountOfChild(actualSideNavItem, false);
			}
			else
			{
				formalSideCount = this.GetNavItemCountOfChild(formalSideNavItem, formalSideArrayFirstChildUsed);
				actualSideCount = this.GetNavItemCountOfChild(actualSideNavItem, actualSideArrayFirstChildUsed);
			}
			return new ErrorInfo(uid, BlockLogicError.BL_CHECK_1060, new object[]
			{
				navItemFullName2,
				actualSideCount,
				navItemFullName,
				formalSideCount
			});
		}

		private ErrorInfo GenerateErrorForCompareNavigator(int uid, IMemberContainer formalSideNavItem, IMemberContainer actualSideNavItem)
		{
			return this.GenerateErrorForCompareNavigator(uid, formalSideNavItem, actualSideNavItem, false, false);
		}

		/// <summary>
		/// Same error code and argument order as the count variant, but carries type names instead
		/// of child counts.
		/// </summary>
		private ErrorInfo GenerateErrorForCompareNavigator(int uid, IMemberContainer formalSideNavItem, IMemberContainer actualSideNavItem, bool formalSideArrayFirstChildUsed, bool actualSideArrayFirstChildUsed)
		{
			string navItemFullName = this.GetNavItemFullName(formalSideNavItem, formalSideArrayFirstChildUsed);
			string navItemFullName2 = this.GetNavItemFullName(actualSideNavItem, actualSideArrayFirstChildUsed);
			string navItemTypeName = this.GetNavItemTypeName(formalSideNavItem, formalSideArrayFirstChildUsed);
			string navItemTypeName2 = this.GetNavItemTypeName(actualSideNavItem, actualSideArrayFirstChildUsed);
			return new ErrorInfo(uid, BlockLogicError.BL_CHECK_1060, new object[]
			{
				navItemFullName2,
				navItemTypeName2,
				navItemFullName,
				navItemTypeName
			});
		}

		/// <summary>
		/// When the first child of an array stands for the array, the parent's dotted name is used.
		/// Otherwise an empty own name falls back to the parent's name.
		/// </summary>
		private string GetNavItemFullName(IMemberContainer navItem, bool isNavItemArrayFirstChildUsed)
		{
			string fullName;
			if (isNavItemArrayFirstChildUsed)
			{
				fullName = MemberUtilities.GetFullName(navItem.Parent, '.', null);
			}
			else
			{
				fullName = MemberUtilities.GetFullName(navItem, '.', null);
				if (string.IsNullOrEmpty(fullName) && navItem.Parent != null)
				{
					fullName = MemberUtilities.GetFullName(navItem.Parent, '.', null);
				}
			}
			return fullName;
		}

		private string GetNavItemTypeName(IMemberContainer navItem, bool isNavItemArrayFirstChildUsed)
		{
			string result;
			if (isNavItemArrayFirstChildUsed)
			{
				result = this.GetTypeNameFromNavItem(navItem.Parent);
			}
			else
			{
				result = this.GetTypeNameFromNavItem(navItem);
			}
			return result;
		}

		/// <summary>
		/// Returns the child count as text for direct use as an error argument.
		/// </summary>
		private string GetNavItemCountOfChild(IMemberContainer navItem, bool isNavItemArrayFirstChildUsed)
		{
			return (isNavItemArrayFirstChildUsed ? navItem.Parent : navItem).ChildrenCount.ToString();
		}

		/// <summary>
		/// Builds a dotted path by recursing through non-section member parents. For example,
		/// member b under member a gives "a.b". When the chain ends at a section or non-member, a
		/// block-DB member is prefixed with the DB name, and otherwise the bare name is kept.
		/// </summary>
		private string GetNameFromNavItem(IMember member)
		{
			string str = "";
			if (member.Parent != null)
			{
				if (member.Parent is IMember && !member.Parent.IsSection)
				{
					str = this.GetNameFromNavItem((IMember)member.Parent);
				}
				else if (IdentInfo.IsBlockDB(member.MemberView))
				{
					str = SyntaxCheck.GetNameFromMemberParent(member.Parent);
				}
			}
			if (str.Length == 0)
			{
				return member.Name;
			}
			return str + "." + member.Name;
		}

		/// <summary>
		/// Climbs past sections and returns the first non-section container's name if it is a
		/// block-DB data view. Otherwise it returns an empty string, which makes the caller use the
		/// bare member name.
		/// </summary>
		private static string GetNameFromMemberParent(IMemberContainer member)
		{
			string result = string.Empty;
			if (member.IsSection)
			{
				result = SyntaxCheck.GetNameFromMemberParent(member.Parent);
			}
			else if (member is IMemberDataView && IdentInfo.IsBlockDB((IMemberView)(IMemberDataView)member))
			{
				result = member.Name;
			}
			return result;
		}

		/// <summary>
		/// True only for a member marked as partial array access whose parent has at least one
		/// child.
		/// </summary>
		private bool IsPartialArrayAccessWithChild(IMemberContainer memberContainer)
		{
			IMember member;
			return (member = (memberContainer as IMember)) != null && member.IsPartialArrayAccess() && member.Parent.ChildrenCount > 0;
		}

		/// <summary>
		/// Shared here means the owning block is a data block whose IsIDB flag is false. Non-data
		/// blocks are never shared.
		/// </summary>
		private bool IsMemberOfSharedDB(IMemberContainer member)
		{
			IDataBlock dataBlock = member.MemberView.BlockBL as IDataBlock;
			return dataBlock != null && !dataBlock.IsIDB;
		}

		/// <summary>
		/// Area checks are skipped only when both items exist, at least one is a section, and
		/// neither belongs to a shared data block.
		/// </summary>
		private bool DoNotCheckAreasOfParam(IMemberContainer formalSideNavItem, IMemberContainer actualSideNavItem)
		{
			return formalSideNavItem != null && actualSideNavItem != null && (formalSideNavItem.IsSection || actualSideNavItem.IsSection) && !this.IsMemberOfSharedDB(formalSideNavItem) && !this.IsMemberOfSharedDB(actualSideNavItem);
		}

		/// <summary>
		/// The number is cast to uint, so a negative value wraps. For example, -1 becomes
		/// 4294967295.
		/// </summary>
		private static ISplSwType GetSplType(int number, TypeClass type, string name)
		{
			return SplTypes.GetCompatibilityWrapperFactory().CreateType(type, (uint)number, name);
		}
	}
}
