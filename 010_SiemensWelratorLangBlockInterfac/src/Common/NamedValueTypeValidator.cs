/*
 * Checks members typed with a named value type and returns a compiler message, or null when there
 * is nothing to report. ValidateMember finds the member's named value type instance and resolves
 * its ident inside a registered ident-manager scope. It then runs three checks in fixed order and
 * returns the first non-null message: a deleted type, an unusable default value, and insufficient
 * unit access. The default-value check consults the member's structural view and walks up its
 * parents to check array dimensions.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Common
{
	using System;
	using DOLExternal = Siemens.Welrator.Lang.BlockInterface.DOLExternal;
	using Siemens.Welrator.Lang.BlockInterface.Core;
	using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
	using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
	using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

	/// <summary>
	/// Provides validation of the namedvalue type data for a block
	/// </summary>
	internal class NamedValueTypeValidator : IExternalTypeDataValidator
	{
		private readonly IDeclaration m_Declaration;
		private readonly IUnitAccessChecker m_UnitAccessChecker;

		#region ctor
		public NamedValueTypeValidator(IDeclaration declaration, IUnitAccessChecker unitAccessChecker)
		{
			m_Declaration = declaration ?? throw new ArgumentNullException("declaration");
			m_UnitAccessChecker = unitAccessChecker ?? throw new ArgumentNullException("unitAccessChecker");
		}
		#endregion

		/// <summary>
		/// Determines whether there is a validation issue for the given NamedValueType.
		/// </summary>
		public CompilerMessage ValidateMember(MemberID memberId, Section section)
		{
			var namedValueType = GetNamedValueTypeInstance(memberId);

			if (namedValueType == null)
			{
				return null;
			}

			// The registration lasts for all three checks and is disposed afterward, so the ident
			// is only used inside this scope.
			using (var identManager = m_Declaration.RegisterIdentManager())
			{
				// A missing ident, or one that is not a named value type ident, produces no
				// message.
				if (!(identManager.Get(namedValueType.IdentRefId, false) is INamedValueTypeIdent ident))
				{
					return null;
				}

				// Each check runs only when the checks before it returned null, so a deleted type
				// is reported instead of any default-value or access problem.
				var typeError = ValidateTypeNoLongerExists(ident.IdentState, ident.Display())
					?? ValidateNamedValueTypeDefaultValue(memberId, namedValueType)
					?? ValidateNamedValueTypeUnitAccessibility(ident.GetNamedValueType(), section);

				return typeError;
			}
		}

		private CompilerMessage ValidateNamedValueTypeDefaultValue(MemberID memberId, INamedValueTypeInstance namedValueType)
		{
			var defaultValue = namedValueType.DefaultValue;
			// A default value that is a named value with a valid numeric value needs no message.
			if (defaultValue.IsNamedValue && defaultValue.IsValidNumericValue)
			{
				return null;
			}

			var line = m_Declaration.LookupPath(memberId);
			var typeData = line.TypeData;
			// Reference-typed members are never reported here.
			if (typeData.IsReference)
			{
				return null;
			}

			var membRoot = m_Declaration.CreateStructuralView(ViewElements.Full);
			var member = membRoot.Find(memberId);
			if (member == null)
			{
				return null;
			}

			var typeError = CompilerErrorFactory.CreateTypeError("MsgNvtMustBeCompiled", namedValueType.Name);

			// Non-array members get the error directly. Members that are arrays, or inside arrays,
			// get it only when every array level up the hierarchy has valid dimensions; otherwise
			// the result is null.
			if (!Utilities.IsArrayOrIsInsideArray(member))
			{
				return GetNewTypeErrorIfChanged(member, typeError);
			}

			if (!AreArrayDimensionsValidForMemberAndParentHierarchy(member))
			{
				return null;
			}

			return GetNewTypeErrorIfChanged(member, typeError);
		}

		private bool AreArrayDimensionsValidForMemberAndParentHierarchy(IMember member)
		{
			// Walks from the member up through Parent until null, and the first container with
			// invalid dimensions stops the walk with false.
			for (IMemberContainer temporaryMemberContainer = member; temporaryMemberContainer != null; temporaryMemberContainer = temporaryMemberContainer.Parent)
			{
				if (!AreMemberDimensionsValid(temporaryMemberContainer))
				{
					return false;
				}
			}

			return true;
		}

		private bool AreMemberDimensionsValid(IMemberContainer member)
		{
			var typeData = member.TypeData;
			// A non-null result from AreAllDimensionsValid counts as invalid. Containers that are
			// not arrays always pass.
			if (typeData.IsArray && ((ITypeDataPrivate)typeData).AreAllDimensionsValid(typeData.ArrayDimensions, out bool isdynamic) != null)
			{
				return false;
			}

			return true;
		}

		private CompilerMessage GetNewTypeErrorIfChanged(IMember member, CompilerMessage newError)
		{
			var originalErrorMessage = m_Declaration.ErrorStore.GetError(member.MemberID, MemberProperty.Type);

			// Null is returned only when both the stored type error and the new error are null; in
			// every other case the new error is returned.
			if (originalErrorMessage == null && newError == null)
			{
				return null;
			}

			return newError;
		}

		/// <summary>
		/// Checks whether the accessibility of the unit through which the NamedValueType is visible is sufficient.
		/// </summary>
		/// <param name="namedValueType">the NamedValueType to check</param>
		/// <returns>A compiler message to display for NamedValueTypes that are not visible sufficiently, otherwise null.</returns>
		public CompilerMessage ValidateNamedValueTypeUnitAccessibility(INamedValueType namedValueType, DOLExternal.Section section)
		{
			// Skipped while system-library creation is active, or when the ident yielded no named
			// value type.
			if (BlockInterfaceContext.IsCreateSysLibActive || namedValueType == null)
			{
				return null;
			}

			return m_UnitAccessChecker.CheckUnitAccess(namedValueType, section);
		}

		private CompilerMessage ValidateTypeNoLongerExists(IdentStates identState, string displayName)
		{
			// Only the Deleted flag triggers the message; other ident states pass.
			if (!identState.HasFlag(IdentStates.Deleted))
			{
				return null;
			}

			return CompilerErrorFactory.CreateTypeError("MsgTypeDependencyNoLongerExists", displayName);
		}

		private INamedValueTypeInstance GetNamedValueTypeInstance(MemberID memberId)
		{
			return m_Declaration.StorageManager.NamedValueTypeManager.GetNamedValueTypeInstance(memberId);
		}
	}
}
