/*
 * Links an identifier for a global constant to the core object of that constant, kept as TagRef.
 * It then checks the identifier against the constant's current name, value, type and safety flag
 * and updates it to match. SetDependencies_GlobalConstant must run before AdaptFromOnline,
 * CheckInternal or AdaptTriggeredByEvent, because those use the constants and safety modules.
 * CheckInternal only records findings in TempIdentState, IdentModifiedState and
 * m_ValidityStateAfterCheck, and AdaptInternal then applies them, with ReparseTagValue refreshing
 * the stored value. AdaptTriggeredByEvent does the check and the adapt in one pass and reports the
 * resulting change types to an event dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Safety.SafetySubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Tags.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
	/// <summary>
	/// Internal class describing a global constant
	/// </summary>
	[DebuggerDisplay("[GlobalConstant] {Display} value={AbsDispString} refId={RefId}  state={IdentState}")]
	internal class GlobalConstant : Constant, IGlobalConstant
	{
		#region Ctor
		/// <summary>
		/// IdentManager internal Constructor
		/// </summary>
		/// <param name="tempGlobalConstantData"></param>
		internal GlobalConstant(TempGlobalConstantData tempGlobalConstantData)
			: base(tempGlobalConstantData)
		{
			this.IdentBl = IdentBusinessLogics.GlobalConstant;
		}
		#endregion

		#region Dependencies
		/// <summary>
		/// Used to look up constants by name and to create substitutes; set only by
		/// SetDependencies_GlobalConstant.
		/// </summary>
		private IIMConstantsSubsystem m_ConstantsModule;
		/// <summary>
		/// Decides whether a constant is a safety constant, which drives the FailSafe flag.
		/// </summary>
		private ISafetySubsystem m_SafetyModule;

		/// <summary>
		/// Rejects null for either module with ArgumentNullException before assigning anything, so
		/// on failure neither field is set.
		/// </summary>
		internal void SetDependencies_GlobalConstant(IIMConstantsSubsystem eamtzTagRepository, ISafetySubsystem safetySubsystem)
		{
			if (eamtzTagRepository == null)
			{
				throw new ArgumentNullException("eamtzTagRepository");
			}
			if (safetySubsystem == null)
			{
				throw new ArgumentNullException("safetySubsystem");
			}

			m_ConstantsModule = eamtzTagRepository;
			m_SafetyModule = safetySubsystem;
		}
		#endregion Dependencies

		#region Data

		/// <summary>
		/// Typed view of the base ConstantData; TagRef is stored here and read through the TagRef
		/// property.
		/// </summary>
		private TempGlobalConstantData GlobalConstantData
		{
			get { return (TempGlobalConstantData)ConstantData; }
		}

		#endregion

		#region Adapt
		/// <summary>
		/// Sets the reference to the core object of the constant found by name
		/// </summary>
		internal override void AdaptFromOnline(Func<BlockClass, int, IIECPLObject> func)
		{
			// Finds the constant by the identifier's Name; the func argument plays no part in the
			// lookup.
			IIMConstant constant = m_ConstantsModule.ByName(Name);

			// When no constant has this name and the PLC is not classic, a substitute constant is
			// created and the identifier is marked TransparencyInvalid, so it still gets a tag
			// reference. On a classic PLC a missing constant leaves TagRef unchanged.
			if ((null == constant) && !BaseIdentManagerPrivate.IsClassicPLC)
			{
				constant = m_ConstantsModule.CreateSubstitute(Name);
				IdentState = IdentStates.TransparencyInvalid;
			}

			ICoreObject tagRef = constant == null ? null : constant.StorageObject.Get();

			if (null == tagRef)
			{
				return;
			}


			SetTagRef(tagRef);

			// On a Plus PLC with a real tag (not a TRef), FailSafe is taken from the safety module
			// only while the stored value string and the type class still match the constant.
			// Otherwise FailSafe stays as it was, and the XOR test in CheckInternal flags any
			// mismatch later.
			if (BaseIdentManagerPrivate.IsPlusPLC && !tagRef.IsTRef)
			{
				if (constant.Value == StringValue && constant.Type.OperandType == Type.TypeClass)
				{
					FailSafe = m_SafetyModule.IsSafetyConstant(constant);
				}
			}

		}

		#region XRef AddLocation

		public override void AddLocationToXrefDataBase(CrossRefLocation xrefLocation)
		{
			// The source of the cross-reference entry is the ident manager's context object at
			// this location. The destination is TagRef, typed as GA.
			XrefSourceObjectDescription xrefSourceObjectDescription = new XrefSourceObjectDescription(IecplXRefSupportUtil.GetSupportedXRefObjectType(m_IdentManager.ExternalContext.ContextObject as IBrowsable, null),
				m_IdentManager.ExternalContext.ContextObject, xrefLocation);
			XRefObjectType destObjectType = (XRefObjectType)SPLXRefObjectType.GA;
			ICoreObject destObject = TagRef;
			XrefObjectDescription xrefDestObjectDescription = new XrefObjectDescription(destObjectType, destObject);
			UsageKind usageKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLocation.AccessKind);
			// The relation is AComponent, and the usage kind comes from the location's access
			// kind.
			XRefDataSourceServiceCoordinator.AddLocation(xrefSourceObjectDescription, xrefDestObjectDescription, XRefRelationType.AComponent, usageKind, XRefUpdateContext.XRef);
		}

		#endregion

		#region XRef DeleteLocation

		public override void DeleteLocation(int netId, int uId)
		{
			// Stops the call in read-only mode before the base class removes the location.
			EnsureNotInReadOnlyMode();

			base.DeleteLocation(netId, uId);
		}

		public override void DeleteLocationFromXrefDataBase(CrossRefLocation xrefLocation)
		{
			// Builds the source, destination, relation and usage kind exactly as
			// AddLocationToXrefDataBase does, so the delete is described by the same values as the
			// entry that was added.
			XrefSourceObjectDescription xrefSourceObjectDescription = new XrefSourceObjectDescription(IecplXRefSupportUtil.GetSupportedXRefObjectType(m_IdentManager.ExternalContext.ContextObject as IBrowsable, null),
				m_IdentManager.ExternalContext.ContextObject, xrefLocation);
			XRefObjectType destObjectType = (XRefObjectType)SPLXRefObjectType.GA;
			ICoreObject destObject = TagRef;
			XrefObjectDescription xrefDestObjectDescription = new XrefObjectDescription(destObjectType, destObject);
			UsageKind usageKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLocation.AccessKind);
			XRefDataSourceServiceCoordinator.DeleteLocation(xrefSourceObjectDescription, xrefDestObjectDescription, XRefRelationType.AComponent, usageKind, XRefUpdateContext.XRef);
		}

		#endregion
		/// <summary>
		/// Identifies a symbolic constant
		/// </summary>
		public override bool IsSymbolic
		{
			get
			{
				// Global constants are always symbolic, unlike literal constants.
				return true;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Returns the core object that represents the constant
		/// </summary>
		public override ICoreObject TagRef
		{
			get
			{
				// Changed only through SetTagRef.
				return GlobalConstantData.TagRef;
			}
		}
		#endregion

		#region Internal

		/// <summary>
		/// Gets comment of the corresponding variable tag
		/// </summary>
		/// <returns>The variable tag comment</returns>
		public override string GetComment()
		{
			// Returns an empty string when there is no tag, when the tag is a TRef, or when the
			// tag does not resolve to a constant.
			EnsureNotInReadOnlyMode();

			var tagRef = TagRef;

			if (tagRef == null || tagRef.IsTRef)
			{
				return string.Empty;
			}

			var imConstant = ResolveAsImConstant(tagRef);
			if (null == imConstant)
			{
				return "";
			}


			return imConstant.Comment;
		}
		#endregion

		#region Check

		internal override void CheckInternal(bool checkDeep = false)
		{
			IdentStates charCheckStatus;
			// Character-string constants are checked again first, so any error flags are combined
			// with the flags the base check adds.
			charCheckStatus = RevalidateCharStringConstant(BaseIdentManagerPrivate.WorkingContext, ConstantValue, StringValue);

			if (charCheckStatus != IdentStates.Valid)
			{
				TempIdentState |= charCheckStatus;
			}
			base.CheckInternal(checkDeep);

			var attributes = new IdentAttributes();
			attributes.SetDirty(GeneralIdentAttributes.CStyle);

			var tagRef = TagRef;
			if (tagRef != null && tagRef.IsTRef)
			{
				TempIdentState = IdentStates.TransparencyInvalid;
			}

			// Resolution is attempted only when a tag exists, because ResolveAsImConstant reads
			// the tag's target.
			var imConstant = tagRef == null ? null : ResolveAsImConstant(tagRef);

			// A missing tag or one that does not resolve to a constant marks the ident
			// transparency invalid and ends the check.
			if (null == imConstant)
			{
				TempIdentState |= IdentStates.TransparencyInvalid;
				return;
			}

			// A renamed constant is detected here and applied later by AdaptInternal.
			if (Name != imConstant.Name)
			{
				TempIdentState |= IdentStates.NameChanged;
			}

			CheckForDisplayChange();

			// Once transparency is invalid, the unit, safety, value and type checks below are
			// skipped.
			if (TempIdentState.HasFlag(IdentStates.TransparencyInvalid))
			{
				return;
			}

			// ValidateUnitAccess receives the whole state and returns the state to keep, so it may
			// add flags to it or replace it.
			TempIdentState = BaseIdentManagerPrivate.Context.UnitService.ValidateUnitAccess(IdentManagerStaticHelper.GetBLTag(tagRef), TempIdentState);

			// The XOR is true only when the safety status and the cached FailSafe differ. For
			// example, a safety constant (true) with FailSafe false gives true, so the FailSafe
			// modification is recorded, and AdaptInternal later flips FailSafe.
			if (m_SafetyModule.IsSafetyConstant(imConstant) ^ FailSafe)
			{
				IdentModifiedState |= IdentModified.FailSafe;
			}

			#region Constant

			// Parsing value checks validity and sets correct value
			m_ValidityStateAfterCheck = imConstant.IsConstantValid();
			// A nonzero result holds the constant's own error flags; they are kept for
			// AdaptInternal and ReparseTagValue.
			if (m_ValidityStateAfterCheck != 0)
			{
				TempIdentState |= m_ValidityStateAfterCheck;
				// The value flag is added to any modification flags recorded earlier in this check,
				// such as FailSafe.
				IdentModifiedState |= IdentModified.Value;
			}

			IImType type = imConstant.TypeAndBitsize;
			// Compares the identifier's type with the constant's current type name, rid and type
			// class.
			TempIdentState |= CheckType(type.Name, type.Rid, type.TypeClass);

			// Check whether bitsize changed
			if (BitSize != IdentManagerInternalHelper.RecalculateBitSizeForConstant(type.TypeClass, (uint)type.BitSize, ConstantValue))
			{
				// The bit size is computed again from the constant's current type class and size
				// together with the parsed value. Any difference marks TypeBitsize, which makes
				// AdaptInternal adapt the type.
				IdentModifiedState |= IdentModified.TypeBitsize;
			}

			if (imConstant.Value != StringValue)
			{
				// A different value string is reported as ValueChanged; AdaptInternal reparses the
				// value.
				TempIdentState |= IdentStates.ValueChanged;
			}

			// check for TCHAR / HCHAR
			if (TypeClass.t_char == Type.TypeClass || TypeClass.oHChar == Type.TypeClass)
			{
				// Character types get the additional pointer-constant check.
				CheckAbsAnyPointerConstant();
			}

			#endregion Constant
		}
		#endregion Check

		#region Adapt

		private void ReparseTagValue(IIMConstant imConstant, IdentStates tagState)
		{
			// tagState is the constant's validity result, not the identifier's state. If the
			// constant itself reports a changed or out-of-range value, nothing is reparsed and the
			// old value stays.
			if ((tagState & IdentStates.ValueChanged) != 0 || (tagState & IdentStates.ValueOutOfRange) != 0)
			{
				return;
			}

			IInitInfo init = ParseInitValue(imConstant.Value, GetValueOperandType(), BaseIdentManagerPrivate.WorkingContext);

			// If parsing fails, the identifier keeps its old value, format and bit size.
			if (null == init)
			{
				return;
			}

			StringValue = imConstant.Value;
			// The data type is set again to the value operand type after parsing.
			init.DataType = GetValueOperandType();
			ConstantFormat = init.ConstantFormat;
			FormatFlags = init.ConstantFormatFlags;
			ConstantValue = init;

			// The bit size is derived from the new value, with the old bit size passed in.
			BitSize = IdentManagerInternalHelper.RecalculateBitSizeForConstant(ConstantValue.DataType, BitSize, ConstantValue);

			ChangeTypes |= IdentChangeTypes.Value;
			IdentStates state = CheckParsedCharString(ConstantValue);

			if (state != IdentStates.Valid)
			{
				// Valid is removed because it must not stand beside an error flag.
				TempIdentState &= ~IdentStates.Valid;
				TempIdentState |= state;
			}


		}


		/// <summary>
		/// Sets the TagRef property
		/// </summary>
		/// <param name="tagRef"></param>
		/// <param name="synchronizeBl"></param>
		internal void SetTagRef(ICoreObject tagRef, bool synchronizeBl = false)
		{
			// Assigning the same core object again does nothing. When no tag is set yet, the new
			// reference is always stored.
			if (null != GlobalConstantData.TagRef && GlobalConstantData.TagRef.Equals(tagRef))
			{
				return; // no change
			}

			GlobalConstantData.TagRef = tagRef;
			// When synchronizeBl is true, the change does not mark CStyle dirty.
			if (!synchronizeBl)
			{
				DirtyAttributes.SetDirty(GeneralIdentAttributes.CStyle);
			}
		}

		/// <summary>
		/// Adapt identifier
		/// </summary>
		/// <param name="adaptedIdentList">Adapted identifier list / not used for constants</param>
		/// <param name="mergedIdentList">Merged identifier list / not used for constants</param>
		/// <param name="adaptDeep">True, if deep adapt required / not used for constants</param>
		internal override void AdaptInternal(IList<IIdent> adaptedIdentList,
														 IList<IIdent> mergedIdentList,
														 bool adaptDeep = false)
		{
			// Applies what CheckInternal recorded, so CheckInternal must have run first in the
			// same cycle.
			ICoreObject tagRef = TagRef;

			HandleDisplayChange();

			// If transparency is invalid (tagRef is delete protected AdaptIdent() should have been called with adaptDeep==true)
			// abort the adaption.
			// Ignore TRef case for name changes. The TRef needs to be updated.
			if ((null == tagRef) || (tagRef.IsTRef && !TempIdentState.HasFlag(IdentStates.NameChanged)))
			{
				return;
			}

			IIMConstant imConstant = ResolveAsImConstant(tagRef);

			if (null == imConstant)
			{
				return;
			}

			// CheckInternal sets the FailSafe modification only when the safety status and
			// FailSafe differ, so flipping FailSafe makes them agree.
			if ((IdentModifiedState & IdentModified.FailSafe) == IdentModified.FailSafe)
			{
				FailSafe = !FailSafe;
				ChangeTypes |= IdentChangeTypes.SafetyChanged;
			}


			if (TempIdentState.HasFlag(IdentStates.NameChanged))
			{
				// The merge runs while Name still holds the old name, and the new name is assigned
				// afterwards.
				MergeAfterNameChange(imConstant.Name, adaptedIdentList, mergedIdentList);

				Name = imConstant.Name;

				// Only remove the state if the name change was not also reported by the validity check
				if ((m_ValidityStateAfterCheck & IdentStates.NameChanged) == 0)
				{
					TempIdentState &= ~IdentStates.NameChanged;
				}

				ChangeTypes |= IdentChangeTypes.Tag;
			}

			if (IdentModifiedState.HasFlag(IdentModified.TypeBitsize))
			{
				string oldDisplay = AbsDispString;
				IImType imType = imConstant.TypeAndBitsize;
				// The type is adapted first. The format is then reset to the default for the new
				// type class before the value is reparsed.
				SwTypeAdapt(imType);

				FormatHelper formatHelper = FormatHelper.New(GetTarget());
				ConstantFormat = formatHelper.GetDefaultFormat(imType.TypeClass);

				// Keep the information about other problems besides OutOfRange (e.g. IndirectRefIsBit).
				if ((m_ValidityStateAfterCheck & IdentStates.ValueOutOfRange) == 0)
				{
					TempIdentState &= ~IdentStates.ValueOutOfRange;
				}
				else
				{
					TempIdentState |= IdentStates.ValueOutOfRange;
				}

				ChangeTypes |= IdentChangeTypes.Type;
				ReparseTagValue(imConstant, m_ValidityStateAfterCheck);

				// A Value change is reported only if the display text really changed, compared
				// without regard to case.
				if (!AbsDispString.Equals(oldDisplay, StringComparison.InvariantCultureIgnoreCase))
				{
					ChangeTypes |= IdentChangeTypes.Value;
				}
			}

			if ((TempIdentState & IdentStates.ValueChanged) == IdentStates.ValueChanged)
			{
				// If the validity result contains ValueChanged, ReparseTagValue does nothing and
				// the flag below stays set.
				ReparseTagValue(imConstant, m_ValidityStateAfterCheck);

				if ((m_ValidityStateAfterCheck & IdentStates.ValueChanged) == 0)
				{
					TempIdentState &= ~IdentStates.ValueChanged;
				}

				ChangeTypes |= IdentChangeTypes.Value;
			}

			// check for TCHAR / HCHAR
			if (TypeClass.t_char == Type.TypeClass || TypeClass.oHChar == Type.TypeClass)
			{
				// Runs the character check again, because the type or value may have changed
				// above.
				CheckAbsAnyPointerConstant();
			}
		}

		#endregion Adapt

		#region Notification Interface

		/// <summary>
		/// Adapt ident to changes
		/// </summary>
		/// <param name="changes">List of UPL changes</param>
		/// <param name="myEventDispatcher">Event dispatcher (it will be used for event posting)</param>
		public override void AdaptTriggeredByEvent(IList<NotificationChangeTypes> changes, IIdentEventDispatcher myEventDispatcher)
		{
			// Checks and adapts in a single pass when a notification arrives, after the base class
			// has handled the changes.
			base.AdaptTriggeredByEvent(changes, myEventDispatcher);

			IdentChangeTypes changeTypes = 0;
			bool forceReCheck = false;

			// This matches only when TransparencyInvalid is the whole state. The identifier is
			// reset to Valid, a value recheck is forced, and TransparencyOn is reported.
			if (IdentState == IdentStates.TransparencyInvalid)
			{
				var attributes = new IdentAttributes();
				attributes.SetDirty(GeneralIdentAttributes.CStyle);
				IdentState = IdentStates.Valid;
				forceReCheck = true;
				changeTypes |= IdentChangeTypes.ValuesAll;
				ExtendedChangeTypes |= ExtendedIdentChangeTypes.TransparencyOn;
			}

			IIMConstant imConstant = ResolveAsImConstant(TagRef);

			bool isChanged = false;
			IdentStates errorState = 0;
			bool constantChecked = false;

			// Unit-related notifications make the identifier's state be recomputed even when
			// nothing else changed.
			if (changes.Contains(NotificationChangeTypes.UnitAccessibilityChanged) ||
				changes.Contains(NotificationChangeTypes.UnitReferenceChanged) ||
				changes.Contains(NotificationChangeTypes.UnitOfCodeElementChanged))
			{
				isChanged = true;
			}

			// Unlike the check and adapt path, FailSafe is flipped here right away.
			if (m_SafetyModule.IsSafetyConstant(imConstant) ^ FailSafe)
			{
				FailSafe = !FailSafe;
				changeTypes |= IdentChangeTypes.SafetyChanged;
			}

			if (imConstant.Name != Name)
			{
				Name = imConstant.Name;
				isChanged = true;
				changeTypes |= IdentChangeTypes.Tag;
			}

			// Because && binds tighter than ||, the third condition needs both an earlier
			// ValueChanged state and a Value notification.
			if (imConstant.Value != StringValue || forceReCheck ||
				(IdentState & IdentStates.ValueChanged) != 0 && changes.Contains(NotificationChangeTypes.Value))
			{
				errorState = imConstant.IsConstantValid();
				constantChecked = true;

				ReparseTagValue(imConstant, errorState);
				changeTypes |= IdentChangeTypes.Value;
				isChanged = true;
			}

			IImType imType = imConstant.TypeAndBitsize;

			if (!String.Equals(imType.Name, ImType.Name) || !TypeClass.Equals(imType.TypeClass, ImType.TypeClass))
			{
				SwTypeAdapt(imType);
				isChanged = true;
				changeTypes |= IdentChangeTypes.Type;

				// Reuses the validity result if it was already computed, so IsConstantValid is not
				// called twice.
				errorState = constantChecked ? errorState : imConstant.IsConstantValid();
				constantChecked = true;
				ReparseTagValue(imConstant, errorState);
				changeTypes |= IdentChangeTypes.Value;
			}

			// The state is recomputed only when something relevant changed.
			if (isChanged)
			{
				IdentStates temp = constantChecked ? errorState : imConstant.IsConstantValid();
				temp |= CheckType(imType.Name, imType.Rid, imType.TypeClass);

				// check for TCHAR / HCHAR
				if (TypeClass.t_char == Type.TypeClass || TypeClass.oHChar == Type.TypeClass)
				{
					// TempIdentState is cleared so that only the flags set by the character check
					// are collected and merged into temp.
					TempIdentState = 0;
					CheckAbsAnyPointerConstant();
					temp |= TempIdentState;
				}

				temp = BaseIdentManagerPrivate.Context.UnitService.ValidateUnitAccess(IdentManagerStaticHelper.GetBLTag(TagRef), temp);

				// A state with no flags at all means no errors were found, so it is stored as
				// Valid.
				if (temp == 0)
				{
					temp |= IdentStates.Valid;
				}

				// ValuesAll is reported only when the recomputed state differs from the current
				// one.
				if (IdentState != temp)
				{
					IdentState = temp;
					changeTypes |= IdentChangeTypes.ValuesAll;
				}
			}

			// Keeps TempIdentState in step with the final state, so later checks start from it.
			TempIdentState = IdentState;

			// A state of exactly UnitChange, together with a unit name notification, makes every
			// value be reported as changed.
			if (TempIdentState == IdentStates.UnitChange)
			{
				if (changes.Contains(NotificationChangeTypes.UnitNameChanged))
				{
					changeTypes |= IdentChangeTypes.ValuesAll;
				}
			}

			// Posts the regular change types, even when they are zero.
			myEventDispatcher.AddChangedIdent(this, NotificationType.Changed, changeTypes);

			// Posts the extended change types in a second notification; these include
			// TransparencyOn when it was set above.
			myEventDispatcher.AddChangedIdent(this, NotificationType.Changed, ExtendedChangeTypes);
		}
		#endregion Notification Interface

		#region Test

		/// <summary>
		/// Gets tag attributes of corresponding IM-Constant
		/// </summary>
		/// <returns>TagAttributes of corresponding IM-Constant</returns>
		public IBLTag GetTagConstant()
		{
			// Returns null when there is no tag or the tag is a TRef.
			EnsureNotInReadOnlyMode();

			ICoreObject tagRef = TagRef;

			if (tagRef == null || tagRef.IsTRef)
			{
				return null;
			}



			var result = IdentManagerStaticHelper.GetBLTag(tagRef);
			return result;
		}
		#endregion

		#region INamespaceEntityIdent Members
		public string EntityName
		{
			// Global constants are identified by Name alone; Namespace is always empty.
			get { return Name; }
		}
		public string Namespace
		{
			get { return string.Empty; }
		}
		#endregion


		#region Visitor
		public override void Accept(IIdentVisitor tdv)
		{
			// Double dispatch: the visitor receives this identifier as a GlobalConstant.
			tdv.Visit_GlobalConstant(this);
		}
		#endregion

		#region private static

		/// <summary>
		/// Finds the tag service from the target of the core object and asks the constant factory
		/// to resolve it. Callers in this class treat a null result as "not a constant".
		/// </summary>
		private static IIMConstant ResolveAsImConstant(ICoreObject constantAsCoreObject)
		{
			var tagService = IdentManagerInternalHelper.GetTagService(constantAsCoreObject.GetTarget());
			return DependencyAbstraction.SplGlobalConstants.ImConstantFactory.GetImConstant(constantAsCoreObject, tagService);
		}

		#endregion
	}
}
