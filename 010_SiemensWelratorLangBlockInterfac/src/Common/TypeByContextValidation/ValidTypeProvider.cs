using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.BlockInterface.Common.TypeByContextValidation
{
    /// <summary>
    /// The types a declaration may use at one place of its interface (section, nesting, array,
    /// REF_TO), decided by <see cref="OperandTypeFilter"/> for the declaration's block. The
    /// candidates are the predefined (system) types and UDT.
    /// </summary>
    internal class ValidTypeProvider : ITypeProvider
    {
        private readonly IDeclaration m_Declaration;

        public ValidTypeProvider(IDeclaration declaration)
        {
            m_Declaration = declaration ?? throw new ArgumentNullException(nameof(declaration));
        }

        /// <summary>
        /// The name the user sees and types for a type class; null for a value that names no type.
        /// </summary>
        public static string GetUIRepresentation(TypeClass type)
        {
            return type.AsString();
        }

        public IEnumerable<string> GetValidTypeList(Section section, bool isNested, bool isArrayType, bool isRef = false)
        {
            return GetValidTypeList(section, isNested, true, isArrayType, isRef)
                .Select(GetUIRepresentation)
                .Where(name => name != null);
        }

        /// <summary>
        /// The valid predefined types in enum order; UDT is added when the user may select it.
        /// </summary>
        public IEnumerable<TypeClass> GetValidTypeList(Section section, bool isInsideStruct, bool isUserSelectable, bool asArrayType, bool isRefTo)
        {
            foreach (TypeClass type in Enum.GetValues(typeof(TypeClass)).Cast<TypeClass>().Distinct())
            {
                if (PredefinedType.GetType(type) != null && CheckIsValid(type, section, isInsideStruct, asArrayType, isRefTo))
                {
                    yield return type;
                }
            }

            if (isUserSelectable && CheckIsValid(TypeClass.UDT, section, isInsideStruct, asArrayType, isRefTo))
            {
                yield return TypeClass.UDT;
            }
        }

        public bool IsTypeSupported(string type, Section section, bool isNested, bool asArrayType)
        {
            TypeClass typeClass;
            return OperandTypeUtilites.TryParse(type, out typeClass)
                && CheckIsValid(typeClass, section, isNested, asArrayType, false);
        }

        /// <summary>
        /// The element type of an array counts as nested in the array, like a member of a struct.
        /// </summary>
        public bool CheckIsValid(TypeClass operandType, Section section, bool isInsideStruct, bool isArray, bool isRefTo)
        {
            return !OperandTypeFilter.IsInvalid(operandType, section, m_Declaration, isInsideStruct || isArray, isRefTo);
        }
    }
}
