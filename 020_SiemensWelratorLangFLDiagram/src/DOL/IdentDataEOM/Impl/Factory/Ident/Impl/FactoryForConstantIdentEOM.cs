/*
 * Builds an ident for a constant from its EOM description and records the outcome on a shared
 * IdentFactoryResult. The public TryCreateConstant first turns the optional type string into a
 * TypeClass, then creates either a named ident (when a symbol is given) or a literal or address
 * ident from the absolute value, and finally checks that a global or local constant resolves to
 * the same constant kind. Failures are reported by setting result.ErrorKind, and later steps only
 * act while result.Success holds. An ident that was created but then rejected has its location or
 * reference deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Exception;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Symbols.DOLInternal.Solver;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Impl
{
	internal class FactoryForConstantIdentEOM : FactoryForIdentEOMBase
	{
		public FactoryForConstantIdentEOM(FactoryForIdentsEOMDependency dependency, Func<IIdentDataEOM, CrossRefLocation?, IIdentFactoryResult> tryCreateIdent) : base(dependency, tryCreateIdent)
		{
		}

		/// <summary>
		/// Returns Invalid for a null or blank type string without reporting an error. Otherwise it
		/// accepts only a type whose TypeClass name equals its own name, ignoring case; any other
		/// type is flagged ConstantNotUsableType and Invalid is returned.
		/// </summary>
		private TypeClass GetOperandTypeForConstant(IdentFactoryResult result, string? typeString)
		{
			TypeClass tmpOperandType = TypeClass.Invalid;
			if (!string.IsNullOrWhiteSpace(typeString))
			{
				ISplSwType type = StringToOperandSoftwareTypeConverter.Invoke(typeString!);
				if ((type.TypeClass == TypeClass.Invalid) ||
				!string.Equals(type.TypeClass.ToString(), type.Name, StringComparison.InvariantCultureIgnoreCase))
				{
					result.ErrorKind = ErrorKindIdentData.ConstantNotUsableType;
				}
				else
				{
					tmpOperandType = type.TypeClass;
				}
			}

			return tmpOperandType;
		}

		/// <summary>
		/// The symbol takes precedence. With a symbol, a named ident is created and any absolute
		/// value is only used to verify it. Without a symbol, the absolute value alone produces a
		/// literal constant or a null-pointer address ident.
		/// </summary>
		private void TryCreateConstant(IdentFactoryResult result, TypeClass? operandType, CrossRefLocation? location)
		{
			if (result.Success)
			{
				IConstantDataEOM constant = result.IdentDataSource!.Constant!;
				string? symbol = constant.Symbol;
				string? absoluteValue = constant.Value;

				if (string.IsNullOrWhiteSpace(symbol) && string.IsNullOrWhiteSpace(absoluteValue))
				{
					result.ErrorKind = ErrorKindIdentData.ConstantSymbolicAndAbsoluteValueAreEmpty;
					return;
				}

				if (!string.IsNullOrWhiteSpace(symbol))
				{
					OperandScope scope = GetOperandScopeFromSource(constant);
					IIdent? welratorStorage;
					// A missing operand type is passed on as Invalid. The out parameter receives
					// the storage ident that is created for address constants.
					IIdent? ident = CreateNamedConstant(symbol!, scope, operandType ?? TypeClass.Invalid, location, constant.Kind, out welratorStorage);

					// Can't create IConstant ident at IdentManager
					if (ident == null)
						throw new IdentDataEOMException("Can't create IConstant ident at IIdentManager.");

					// The value check is skipped when the storage is an interface access.
					// Otherwise it runs only if an absolute value was given next to the symbol.
					bool isConstantVariable = false;
					if (welratorStorage is IInterfaceAccess)
						isConstantVariable = false;
					else if (!string.IsNullOrWhiteSpace(absoluteValue))
						isConstantVariable = true;

					if (isConstantVariable)
					{
						IInitInfo? initInfo = GetInitinfo(result, absoluteValue, operandType);

						if ((initInfo != null) && result.Success)
						{
							// Reports a mismatch if the named ident is not an IConstant or if its
							// stored value differs from the parsed absolute value.
							if (ident is not IConstant namedConstant)
							{
								result.ErrorKind = ErrorKindIdentData.ConstantValueMismatch;
							}
							else if (!initInfo!.Equals(namedConstant.ConstantValue))
							{
								result.ErrorKind = ErrorKindIdentData.ConstantValueMismatch;
							}
						}
					}

					if (result.Success)
					{
						result.Ident = ident;
					}
					else
					{
						// Undoes the use of the rejected ident: it removes the cross-reference
						// entry when a location is known, and otherwise drops the reference
						// itself.
						if (location != null)
						{
							ident.DeleteLocation(location.Value.NetId, location.Value.UId);
						}
						else
						{
							ident.DeleteReference();
						}

						ident = null;
					}

					return;
				}

				if (!string.IsNullOrWhiteSpace(absoluteValue))
				{
					IInitInfo? initInfo = GetInitinfo(result, absoluteValue, operandType);

					if ((initInfo != null) && result.Success)
					{
						IIdent? ident;

						// A null-pointer value becomes an address ident with reference id 0
						// instead of a literal constant.
						if (initInfo.NullPointer)
						{
							ident = IdentManager.IdentFactory.CreateAddressIdent(location, 0);
						}
						else
						{
							ident = IdentManager.IdentFactory.CreateConstant(location, absoluteValue, initInfo, initInfo.ConstantFormatFlags);
						}

						if (ident == null)
						{
							result.ErrorKind = ErrorKindIdentData.ConstantValueParseError;
						}
						else
						{
							result.Ident = ident;
						}
					}
				}
			}
		}

		/// <summary>
		/// Maps the constant kind to a scope. For AddressConstant the local variable wins when both
		/// storages are set, and the scope is Undefined when neither is set. A null or unlisted
		/// kind also yields Undefined.
		/// </summary>
		private static OperandScope GetOperandScopeFromSource(IConstantDataEOM source)
		{
			ConstantKindEOM? kind = source.Kind;
			OperandScope scope = OperandScope.Undefined;

			switch (kind)
			{
				case ConstantKindEOM.GlobalConstant:
					scope = OperandScope.GlobalVar;
					break;
				case ConstantKindEOM.LocalConstant:
					scope = OperandScope.LocalVar;
					break;
				case ConstantKindEOM.AddressConstant:
					if (source.SimaticStorage?.GlobalVariable != null)
					{
						scope = OperandScope.GlobalVar;
					}

					if (source.SimaticStorage?.LocalVariable != null)
					{
						scope = OperandScope.LocalVar;
					}

					break;
				case ConstantKindEOM.NamedValueConstant:
					scope = OperandScope.GlobalVar;
					break;
			}

			return scope;
		}

		private IIdent? CreateNamedConstant(
			string name, 
			OperandScope scope, 
			TypeClass operandType, 
			CrossRefLocation? xref,
			ConstantKindEOM? kind,
			out IIdent? aRefWelratorStorage
		)
		{
			IIdent? ident = null;
			var identManager = IdentManager;

			aRefWelratorStorage = null;
			// For an address type or address kind, a storage ident is created for the name, then
			// an address ident that points to its RefId. The storage is returned so the caller can
			// detect interface access.
			if (operandType == TypeClass.ADDRESS || (kind.HasValue && kind.Value == ConstantKindEOM.AddressConstant))
			{
				aRefWelratorStorage = identManager.IdentFactory.CreateIdent(xref, name, scope, AccessModifier.Public);
				ident = identManager.IdentFactory.CreateAddressIdent(xref, aRefWelratorStorage.RefId);
			}
			else if (kind!.Value == ConstantKindEOM.NamedValueConstant)
			{
				GetPathElementAndNamedValue(name,
					out var namedValue,
					out var pathElements,
					out var scopeOfNamedValue);

				// An explicit "_." prefix keeps GlobalVar. Otherwise a path of exactly one element
				// yields Undefined and a longer path yields GlobalVar.
				scopeOfNamedValue = scopeOfNamedValue == OperandScope.GlobalVar ? OperandScope.GlobalVar :
					pathElements.Count() == 1 ? OperandScope.Undefined : OperandScope.GlobalVar;

				ident = identManager.IdentFactory.CreateNamedValueIdent(xref, pathElements, namedValue, scopeOfNamedValue);
			}
			else
			{
				ident = identManager.IdentFactory.CreateIdent(xref, name, scope, AccessModifier.Public);
			}

									return ident;
		}

		private static void GetPathElementAndNamedValue(
			string constantName, 
			out string namedValue,
			out PathElement[] pathElements,
			out OperandScope scope
		)
		{
			scope = OperandScope.Undefined;

			// A leading "_." marks the name as global and is stripped before splitting.
			if (constantName.StartsWith("_.", StringComparison.InvariantCultureIgnoreCase))
			{
				scope = OperandScope.GlobalVar;
				constantName = constantName.Substring(2);
			}

			// The text before the first '#' is the namespace path and the text after it is the
			// named value, so "A#B" yields the named value "B".
			string[] localNameOrLibPrefixParts = constantName.Split('#');
			string[] namespaceParts = NamespaceUtilities.SplitNamespaceToParts(localNameOrLibPrefixParts[0]);

			pathElements = StructurePartsToPathElements(namespaceParts).ToArray();
			namedValue = localNameOrLibPrefixParts[1];
		}

		private static IEnumerable<PathElement> StructurePartsToPathElements(IEnumerable<string> structureParts)
			=> structureParts.Select(structurePart => new PathElement(structurePart));

		private void CheckConstantKindOfCreateConstantIdent(IdentFactoryResult result, CrossRefLocation? location)
		{
			// Only global and local constants are checked. The created ident is converted back
			// into ident data and its kind compared with the requested one. On a mismatch, the
			// regenerated data is kept as IdentDataError and the ident is deleted.
			if (result.Success && (result?.IdentDataSource?.Constant?.Kind != null))
			{
				switch (result.IdentDataSource.Constant.Kind.Value)
				{
					case ConstantKindEOM.GlobalConstant:
					case ConstantKindEOM.LocalConstant:
						FactoryForIdentDataEOM.TryCreateIdentData(result.Ident!, out IIdentDataEOM identDataEOM);
						if (result.IdentDataSource.Constant.Kind.Value != identDataEOM.Constant!.Kind!.Value)
						{
							result.IdentDataError = identDataEOM;
							result.ErrorKind = ErrorKindIdentData.ConstantKindMissmatch;
							DeleteIdentOnError(result, location);
						}
						break;
				}
			}
		}

		private IInitInfo? GetInitinfo(
			IdentFactoryResult result, 
			string? constantValue, 
			TypeClass? operandType)
		{
			var syntaxCheck = SyntaxCheck;
			IInitInfo? initInfo;

			//First concretize from type, then impcilicit parse
			if (operandType.HasValue && (operandType.Value != TypeClass.Invalid))
			{
				if (!syntaxCheck.InitValue(constantValue!, operandType.Value, out initInfo)
					|| !syntaxCheck.CheckConstant(initInfo!, operandType.Value))
				{
					result.ErrorKind = ErrorKindIdentData.ConstantValueParseError;
				}
			}
			else
			{
				if (!syntaxCheck.InitValue(constantValue!, TypeClass.Invalid, out initInfo))
				{
					result.ErrorKind = ErrorKindIdentData.ConstantValueParseError;
				}
			}

			return initInfo;
		}

		public void TryCreateConstant(IdentFactoryResult result, CrossRefLocation? location)
		{
			string? typeString = result.IdentDataSource!.Constant!.Type;
			// A null type string gives a null operand type, while a blank one gives Invalid. Both
			// lead to an untyped parse in GetInitinfo.
			TypeClass? opType = typeString != null ? GetOperandTypeForConstant(result, typeString) : null;
			TryCreateConstant(result, opType, location);
		    // The kind check runs after creation because it inspects result.Ident.
		    CheckConstantKindOfCreateConstantIdent(result, location);
		}
	}
}
