/*
 * Decides, for each interface member offered by auto-completion, which ways of finishing its entry
 * are valid against the context's allowed types, scope and list mode. The explicit Filter stores
 * the options in Context and hands off to the subclass's DoFilter, so every helper here depends on
 * Filter having run first. GetMemberBehaviour routes a type to reference or non-reference
 * handling, and the latter may recurse into element types. Reference types also get Deref variants
 * computed from their target type. The nested DereferencingTypeData presents a reference type as
 * the type it points to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.API.BlockInterface;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Services.AutoCompletion;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
	/// <summary>
	/// Base for interface filters; subclasses supply DoFilter and build solutions from the
	/// protected helpers.
	/// </summary>
	internal abstract class InterfaceFilterBase : IInterfaceFilter
	{
		/// <summary>
		/// Set only by Filter; the helpers read it without a null check, so calling them before
		/// Filter has run fails.
		/// </summary>
		protected AutoCompletionOptions Context { get; private set; }

		/// <summary>
		/// Any null argument yields an empty result and leaves Context as it was from an earlier
		/// call.
		/// </summary>
		IEnumerable<ISolution> IInterfaceFilter.Filter(AutoCompletionInput input, IInterfaceNavigator navigator, AutoCompletionOptions context)
		{
			if (input == null || navigator == null || context == null)
			{
				return Enumerable.Empty<ISolution>();
			}
			this.Context = context;
			return DoFilter(input, navigator);
		}

		/// <summary>
		/// Runs with Context already set to the options passed to Filter.
		/// </summary>
		protected abstract IEnumerable<ISolution> DoFilter(AutoCompletionInput input, IInterfaceNavigator navigator);

		/// <summary>
		/// A null type gives None, so the member is dropped by callers that skip None.
		/// </summary>
		protected FinishingBehaviour GetMemberBehaviour(ITypeData type)
		{
			if (type == null)
			{
				return FinishingBehaviour.None;
			}

			// When any_ref is allowed, ref_to types and types whose display name matches an
			// allowed type's name take the reference path. Other reference types then fall through
			// to the non-reference path.
			if (this.Context.AllowedTypes.Contains(TypeClass.any_ref)
				&& (type.OperandType == TypeClass.ref_to || this.Context.AllowedTypes.Any(allowedType => allowedType.Name == type.DisplayName)))
			{
				return GetReferenceMemberBehaviour(type);
			}

			// Without any_ref in the allowed list, every type whose IsReference is true is handled
			// as a reference.
			if (!this.Context.AllowedTypes.Contains(TypeClass.any_ref) && type.IsReference)
			{
				return GetReferenceMemberBehaviour(type);
			}
			return this.GetNonReferenceMemberBehaviour(type);
		}

		/// <summary>
		/// Returns a flag set. A call target returns Adopt alone and skips the other checks.
		/// Otherwise GoInside, TakeIndex and Adopt are added independently. Example with no allowed
		/// types: for an array of structures, the element gives GoInside|Adopt, while the array
		/// itself gives TakeIndex|Adopt, because structural matching rejects arrays.
		/// </summary>
		protected FinishingBehaviour GetNonReferenceMemberBehaviour(ITypeData type)
		{
			if (this.IsCallTargetMatch(type))
			{
				return FinishingBehaviour.Adopt;
			}

			FinishingBehaviour behaviour = FinishingBehaviour.None;

			if (this.IsStructuralTypeMatch(type))
			{
				behaviour |= FinishingBehaviour.GoInside;
			}

			// Arrays and strings recurse into their element type; indexing is offered when nothing
			// restricts the types or some element behaviour survives.
			if (type.IsArray || type.IsAnyString)
			{
				FinishingBehaviour elementBehaviour = GetNonReferenceMemberBehaviour(type.ElementType);
				if (this.Context.AllowedTypes.Count == 0 || elementBehaviour != FinishingBehaviour.None)
				{
					behaviour |= FinishingBehaviour.TakeIndex;
				}
			}

			if (IsDirectDataTypeMatch(type))
			{
				behaviour |= FinishingBehaviour.Adopt;
			}

			// OmitStructure collapses any non-empty result to plain Adopt, e.g. TakeIndex|Adopt
			// becomes Adopt.
			if (this.Context.OmitStructure && (behaviour != FinishingBehaviour.None))
			{
				behaviour = FinishingBehaviour.Adopt;
			}

			return behaviour;
		}

		/// <summary>
		/// Strips one trailing caret only: "a^^" becomes "a^".
		/// </summary>
		protected string RemoveDereference(string value)
		{
			if (value.EndsWith("^"))
				value = value.Remove(value.Length - 1);

			return value;
		}

		/// <summary>
		/// Iterator yielding at most one solution; because execution is deferred, getBehaviourFunc
		/// runs only when the result is enumerated. Members failing the name or section test, or
		/// whose behaviour is None, yield nothing.
		/// </summary>
		protected IEnumerable<ISolution> GetSolutionsForInterfaceMember(InterfaceMember interfaceMember, string identifier, Func<InterfaceMember, FinishingBehaviour> getBehaviourFunc)
		{
			if (IsNameMatch(interfaceMember.Member, identifier) && IsSectionMatch(interfaceMember.Member))
			{
				FinishingBehaviour behaviour = getBehaviourFunc(interfaceMember);

				if (behaviour != FinishingBehaviour.None)
				{
					yield return new MemberSolution(interfaceMember.Member.Name, behaviour);
				}
			}
		}

		/// <summary>
		/// The entry for the structure or array itself, offered only where the accessed object
		/// can be adopted as a whole. With an index typed, the member's element is what is accessed
		/// unless the last index was dropped for this entry (<paramref name="isArrayItself"/>).
		/// </summary>
		protected ISolution GetStructuralMemberReference(InterfaceMember member, bool isArrayItself)
		{
			if (member == null)
			{
				return null;
			}

			ITypeData type = member.Member.TypeData;
			// Only when indices are present, the access is an array access and the declared type
			// is an array does the check move to the element type.
			if (!isArrayItself && member.Indices.Length > 0 && member.IsArrayAcccess && type.IsArray)
			{
				type = type.ElementType;
			}

			if (!GetMemberBehaviour(type).HasFlag(FinishingBehaviour.Adopt))
			{
				return null;
			}
			return CreateSolution(member, FinishingBehaviour.Adopt);
		}

		/// <summary>
		/// The member is wrapped in a MemberAccess that uses the context's icon lookup.
		/// </summary>
		protected ISolution CreateSolution(InterfaceMember member, FinishingBehaviour behaviour)
		{
			return new InterfaceMemberSolution(new MemberAccess(member, this.Context.GetIcon), behaviour);
		}

		#region Helper methods

		/// <summary>
		/// With no allowed types, a reference is simply adoptable and no Deref behaviours are
		/// added.
		/// </summary>
		private FinishingBehaviour GetReferenceMemberBehaviour(ITypeData type)
		{
			if (this.Context.AllowedTypes.Count == 0)
			{
				return FinishingBehaviour.Adopt;
			}

			FinishingBehaviour behaviour = FinishingBehaviour.None;

			// Any of three allowances makes the reference adoptable: the variant class any, the
			// general type named "Reference", or a reference type named after this type's display
			// name.
			if (IsVariantAllowed() || AreGeneralReferencesAllowed() || IsSpecificReferenceTypeAllowed(type))
			{
				behaviour |= FinishingBehaviour.Adopt;
			}

			// Deref flags are added whether or not Adopt was granted, so a reference can be
			// offered only for dereferencing.
			behaviour |= HandleDereferencing(type);

			return behaviour;
		}

		/// <summary>
		/// The reference's ElementType is treated as its target; without one, no Deref behaviour is
		/// offered.
		/// </summary>
		private FinishingBehaviour HandleDereferencing(ITypeData type)
		{
			ITypeData derefType = type.ElementType;

			if (derefType == null)
			{
				return FinishingBehaviour.None;
			}

			FinishingBehaviour dereferencedMemberBehaviour = GetNonReferenceMemberBehaviour(derefType);
			FinishingBehaviour behaviour = GetCorrespondingDereferenceFinishingBehaviours(dereferencedMemberBehaviour);

			return behaviour;
		}

		/// <summary>
		/// Maps each plain flag to its Deref counterpart, e.g. GoInside|Adopt becomes
		/// DerefAndGoInside|DerefAndAdopt; with OmitStructure any non-empty input becomes plain
		/// Adopt.
		/// </summary>
		private FinishingBehaviour GetCorrespondingDereferenceFinishingBehaviours(FinishingBehaviour dereferencedMemberBehaviour)
		{
			if (this.Context.OmitStructure && dereferencedMemberBehaviour != FinishingBehaviour.None)
			{
				return FinishingBehaviour.Adopt;
			}

			FinishingBehaviour derefBehaviour = FinishingBehaviour.None;

			if (dereferencedMemberBehaviour.HasFlag(FinishingBehaviour.Adopt))
			{
				derefBehaviour |= FinishingBehaviour.DerefAndAdopt;
			}

			if (dereferencedMemberBehaviour.HasFlag(FinishingBehaviour.GoInside))
			{
				derefBehaviour |= FinishingBehaviour.DerefAndGoInside;
			}

			if (dereferencedMemberBehaviour.HasFlag(FinishingBehaviour.TakeIndex))
			{
				derefBehaviour |= FinishingBehaviour.DerefAndTakeIndex;
			}

			return derefBehaviour;
		}

		/// <summary>
		/// All on an empty list is true, which is why IsStructuralTypeMatch tests the count first.
		/// </summary>
		private bool OnlyReferencesAreAllowed()
		{
			return this.Context.AllowedTypes.All(allowedType => allowedType.TypeClass == TypeClass.any_ref);
		}

		private bool IsVariantAllowed()
		{
			return this.Context.AllowedTypes.Contains(TypeClass.any);
		}

		private bool IsSpecificReferenceTypeAllowed(ITypeData type)
		{
			return this.Context.AllowedTypes.Contains(CreateReferenceType(type.DisplayName), new QuotedEqualityComparer());
		}

		private bool AreGeneralReferencesAllowed()
		{
			return this.Context.AllowedTypes.Contains(CreateReferenceType("Reference"));
		}

		/// <summary>
		/// Builds an any_ref type with size 0 carrying the given name, used only for membership
		/// tests against AllowedTypes.
		/// </summary>
		private static ISplSwType CreateReferenceType(string name)
		{
			return SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.any_ref, 0u, name);
		}

		/// <summary>
		/// Arrays are classified as TypeClass.array, so they always take the default branch and
		/// compare by type class.
		/// </summary>
		private bool IsDirectDataTypeMatch(ITypeData type)
		{
			TypeClass operandType = type.IsArray ? TypeClass.array : type.OperandType;

			// No allowed types means every type matches directly.
			if (this.Context.AllowedTypes.Count == 0)
			{
				return true;
			}

			switch(operandType)
			{
				case TypeClass.fb:
				case TypeClass.fc:
				case TypeClass.fb_ref:
				case TypeClass.fc_ref:
				case TypeClass.s_pointer:
				{
					// Each block-like type is tested against four candidates in turn: its own
					// named type, a type named after its class, and for FB instances an fbt of the
					// same name, then each base name as fbt and as fb. The first hit returns true.
					ISplSwType correctType = SplTypes.GetCompatibilityWrapperFactory().CreateType(type.OperandType, 0u, type.DisplayName);
					if (this.Context.AllowedTypes.Contains(correctType, new QuotedEqualityComparer()))
						return true;

					ISplSwType overlyGeneralType = SplTypes.GetCompatibilityWrapperFactory().CreateType(type.OperandType, 0u, type.OperandType.ToString());
					if (this.Context.AllowedTypes.Contains(overlyGeneralType))
						return true;

					if (type.Kind == TypeDataKind.FBRef)
					{
						ISplSwType fbRefFoundInTypeList = SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.fbt, 0u, type.DisplayName);
						if (this.Context.AllowedTypes.Contains(fbRefFoundInTypeList, new QuotedEqualityComparer()))
							return true;

						/* For an FB instance we check whether an FBT base or FB base type of it matches. */
						IEnumerable<string> baseNames = this.Context.BehaviourProvider.GetFBTBaseTypeNames(type.DisplayName);
						foreach (string baseName in baseNames)
						{
							ISplSwType fbTBase = SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.fbt, 0u, baseName);
							if (this.Context.AllowedTypes.Contains(fbTBase, new QuotedEqualityComparer()))
								return true;

							ISplSwType fbBase = SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.fb, 0u, baseName);
							if (this.Context.AllowedTypes.Contains(fbBase, new QuotedEqualityComparer()))
								return true;
						}
					}
				}
				break;
				default:
				{
					// Other classes match only when their type class is in the allowed list.
					if (this.Context.AllowedTypes.Contains(operandType))
						return true;
				}
				break;
			}

			return false;
		}

		/// <summary>
		/// Applies only when the scope includes Called; arrays never qualify.
		/// </summary>
		private bool IsCallTargetMatch(ITypeData type)
		{
			if ((Context.Scope & SearchKind.Called) != SearchKind.Called)
			{
				return false;
			}

			if (type.IsArray)
			{
				return false;
			}

			switch (type.OperandType)
			{
				case TypeClass.fb:
				case TypeClass.fc:
				{
					// For fb and fc, an empty allowed list accepts any block; otherwise the exact
					// named type or the general class type must be allowed.
					if (Context.AllowedTypes.Count == 0)
					{
						return true;
					}

					ISplSwType referenceType = SplTypes.GetCompatibilityWrapperFactory().CreateType(type.OperandType, 0u, type.DisplayName);

					if (Context.AllowedTypes.Contains(referenceType, new QuotedEqualityComparer()))
					{
						return true;
					}

					ISplSwType overlyGeneralType = SplTypes.GetCompatibilityWrapperFactory().CreateType(type.OperandType, 0u, type.OperandType.ToString());

					if (Context.AllowedTypes.Contains(overlyGeneralType))
					{
						return true;
					}
				}
				break;
				// The typed static references and the IEC timer and counter classes are accepted
				// without consulting the allowed types.
				case TypeClass.typed_fb_stat_ref:
				case TypeClass.typed_fc_stat_ref:
				case TypeClass.iec_tp:
				case TypeClass.iec_ton:
				case TypeClass.iec_tof:
				case TypeClass.iec_tonr:
				case TypeClass.iec_ctu:
				case TypeClass.iec_ctd:
				case TypeClass.iec_ctud:
				case TypeClass.iec_counter:
				{
					return true;
				}
			}

			return false;
		}

		private bool IsStructuralTypeMatch(ITypeData type)
		{
			if (type.IsArray)
			{
				return false;
			}

			// An fb_ref or fc_ref whose exact named type is allowed is not offered for going
			// inside.
			if (type.OperandType == TypeClass.fb_ref || type.OperandType == TypeClass.fc_ref)
			{
				ISplSwType correctType = SplTypes.GetCompatibilityWrapperFactory().CreateType(type.OperandType, 0u, type.DisplayName);

				if (this.Context.AllowedTypes.Contains(correctType, new QuotedEqualityComparer()))
				{
					return false;
				}
			}

			// Structures, FBs, FB references and Time count as structural, unless allowed types
			// exist and all of them are any_ref.
			return
				(type.Kind == TypeDataKind.Structure
				|| type.Kind == TypeDataKind.FB
				|| type.Kind == TypeDataKind.FBRef 
				|| type.Kind == TypeDataKind.Time)
				&& (this.Context.AllowedTypes.Count < 1 || !this.OnlyReferencesAreAllowed());
		}

		/// <summary>
		/// FullList accepts every name; otherwise a case-insensitive prefix test applies, so an
		/// empty identifier matches every member.
		/// </summary>
		private bool IsNameMatch(IMember member, string identifier)
		{
			if (Context.ListMode == AutoCompletionListMode.FullList)
			{
				return true;
			}

			if (member.Name.StartsWith(identifier, StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// The scope rules run first: temps are excluded for SlrcCallableFB, and read-only statics
		/// are excluded when any SlrcConfigureFurnish flag is set. The local-section setting then
		/// limits which sections are visible.
		/// </summary>
		private bool IsSectionMatch(IMember member)
		{
			if (Context.Scope.HasFlag(SearchKind.SlrcCallableFB) && member.Section == Section.Temp)
			{
				return false;
			}

			if ((Context.Scope & SearchKind.SlrcConfigureFurnish) != SearchKind.None && member.Section == Section.Static && member.IsUserReadOnly)
			{
				return false;
			}

			switch (Context.LocalSection)
			{
				case InterfaceSection.OldLocalSection:
					return member.Section == Section.Input || member.Section == Section.Output || member.Section == Section.InOut;
				case InterfaceSection.OldSectionsWithStatic:
					return member.Section == Section.Input || member.Section == Section.Output || member.Section == Section.InOut || member.Section == Section.Static;
				default:
					return true;
			}
		}
		#endregion Helper methods

		/// <summary>
		/// Presents a reference type as its target: IsReference is false, RefTo is Application, and
		/// every other member forwards to the wrapped type.
		/// </summary>
		[System.Diagnostics.DebuggerDisplay("type = {DisplayName} rid = {RId.ToDebugString()}")]
		protected sealed class DereferencingTypeData : ITypeData
		{
			private readonly ITypeData m_WrappedTypeData;

			/// <summary>
			/// Private, so TryCreate is the only way to build an instance.
			/// </summary>
			private DereferencingTypeData(ITypeData wrappedTypeData)
			{
				if (wrappedTypeData == null)
				{
					throw new ArgumentNullException("wrappedTypeData");
				}

				this.m_WrappedTypeData = wrappedTypeData;
			}

			internal static ITypeData TryCreate(ITypeData referenceTypeData)
			{
				// Returns null rather than wrapping a null or non-reference type.
				if (referenceTypeData == null || !referenceTypeData.IsReference) 
				{
					return null;
				}

				return new DereferencingTypeData(referenceTypeData);
			}

			#region ITypeData implementation
			public string DisplayName
			{
				// Drops the first seven characters of the wrapped display name; shorter names
				// would make Substring throw.
				get { return m_WrappedTypeData.DisplayName.Substring(7); }
			}

			public bool IsReference
			{
				get { return false; }
			}

			public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind RefTo
			{
				get { return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind.Application; }
			}

			public TypeDataKind Kind
			{
				get { return m_WrappedTypeData.Kind; }
			}

			public bool IsValid
			{
				get { return m_WrappedTypeData.IsValid; }
			}

			public TypeClass OperandType
			{
				get	{ return m_WrappedTypeData.OperandType; }
			}

			public TypeClass BaseOperandType
			{
				get	{ return m_WrappedTypeData.BaseOperandType; }
			}

			public Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2 RId
			{
				get
				{
					return m_WrappedTypeData.RId;
				}
			}

			public uint BitSize
			{
				get { return m_WrappedTypeData.BitSize; }
			}

			public string TypeDefaultValue
			{
				get { return m_WrappedTypeData.TypeDefaultValue; }
			}

			public bool IsArray
			{
				get	{ return m_WrappedTypeData.IsArray; }
			}

			public IDimension[] ArrayDimensions
			{
				get	{ return m_WrappedTypeData.ArrayDimensions; }
			}

			/// <summary>
			/// ElementType is forwarded unchanged, so it is the wrapped reference's element type,
			/// not one derived from the dereferenced view.
			/// </summary>
			public ITypeData ElementType
			{
				get	{ return m_WrappedTypeData.ElementType; }
			}

			public uint ElementBitSize
			{
				get { return m_WrappedTypeData.ElementBitSize; }
			}

			public bool IsAnyString
			{
				get { return m_WrappedTypeData.IsAnyString; }
			}

			public int MaxStringLength
			{
				get { return m_WrappedTypeData.MaxStringLength; }
			}

				public bool IsExternalType
			{
				get	{ return m_WrappedTypeData.IsExternalType; }
			}

				public bool IsMultiInstance
			{
				get	{ return m_WrappedTypeData.IsMultiInstance; }
			}

				public bool ReferencesNamedValueType
			{
				get	{ return m_WrappedTypeData.ReferencesNamedValueType; }
			}

			public ExtBlockRef ExtBlockRef
			{
				get { return m_WrappedTypeData.ExtBlockRef; }
			}

			public bool IsSymbolicAccessBlock
			{
				get { return m_WrappedTypeData.IsSymbolicAccessBlock; }
			}

			public bool IsLibraryType
			{
				get { return m_WrappedTypeData.IsLibraryType; }
			}

			public LibBlockRef LibBlockRef
			{
				get { return m_WrappedTypeData.LibBlockRef; }
			}

			public Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2 GetCurrentRId()
			{
				return m_WrappedTypeData.GetCurrentRId();
			}

			public string GetTypeNameWithoutConstants(bool resolveGlobalConstants = false)
			{
				return m_WrappedTypeData.GetTypeNameWithoutConstants(resolveGlobalConstants);
			}

			public Siemens.Automation.ObjectFrame.ICoreObject GetExternalType()
			{
				return m_WrappedTypeData.GetExternalType();
			}

			public Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject GetExternalBlockLogic()
			{
				return m_WrappedTypeData.GetExternalBlockLogic();
			}

			public Siemens.Automation.ObjectFrame.ICoreObject GetDirectLinkedExternalTypeForFailsafeCompile()
			{
				return m_WrappedTypeData.GetDirectLinkedExternalTypeForFailsafeCompile();
			}

			public Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects.INamedValueType TryGetNamedValueType()
			{
				return m_WrappedTypeData.TryGetNamedValueType();
			}

			public bool IsType(TypeClass operandType)
			{
				return m_WrappedTypeData.IsType(operandType);
			}

			#endregion ITypeData implementation
		}
	}
}
