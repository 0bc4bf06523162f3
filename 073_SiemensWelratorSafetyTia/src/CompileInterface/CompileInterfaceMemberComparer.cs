/*
 * Decides whether compile-interface members, F-data members and variable definitions describe the
 * same interface variable. The public entry points delegate to two private Equals overloads: one
 * compares against another compile-interface member, the other against a variable definition. Both
 * check name, type, section (unless ignored), multi-instance data and parents, recursing up the
 * parent chain. AreSimilar is a looser check. Type comparison against variable definitions goes
 * through EqualsType, which uses helpers for multi-instance type names and array bounds.
 */
namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    using System;
    using System.Linq;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.Safety.Interface.CompileInterface;
    using Siemens.Welrator.Safety.Interface.FOM;

    internal class CompileInterfaceMemberComparer : ICompileInterfaceMemberComparer
    {
        #region public

        /// <summary>
        /// Only parent presence, parent equality and name are compared; type, section and instance
        /// flags play no part here. A null argument throws InvalidOperationException.
        /// </summary>
        public bool AreSimilar(ICompileInterfaceMember a, IVariableDefinition b)
        {
            this.CheckForIsValid(a, b);

            if (!a.HasParent.Equals(b.HasParent))
            {
                return false;
            }

            if (a.HasParent && !a.Parent.Equals(b.Parent))
            {
                return false;
            }

            return a.Name.Equals(b.Name);
        }

        public bool Equals(ICompileInterfaceMember a, IVariableDefinition b, bool ignoreSection)
        {
            // The cast selects the private IInterfaceMember overload that takes a variable
            // definition, instead of resolving back to this public method.
            return this.Equals((IInterfaceMember)a, b, ignoreSection);
        }

        public bool Equals(IFDataMember a, IVariableDefinition b)
        {
            // Passing false means the section is always compared.
            return this.Equals(a, b, false);
        }

        public bool Equals(IFDataMember a, ICompileInterfaceMember b)
        {
            // As above, the section is always compared because ignoreSection is false.
            return this.Equals(a, b, false);
        }

        /// <summary>
        /// Checks run in order and stop at the first mismatch. Parents are compared by recursion
        /// with the same ignoreSection flag, so the whole chain up to a root must match.
        /// </summary>
        private bool Equals(IInterfaceMember a, ICompileInterfaceMember b, bool ignoreSection)
        {
            this.CheckForIsValid(a, b);

            if (!a.Name.Equals(b.Name))
            {
                return false;
            }

            if (!a.TypeData.OperandType.Equals(b.TypeData.OperandType))
            {
                return false;
            }

            if (!ignoreSection && !a.Section.Equals(b.Section))
            {
                return false;
            }

            if (!a.IsMultiInstance.Equals(b.IsMultiInstance))
            {
                return false;
            }

            // The multi-instance block is compared only when a has one; the multi-instance flags
            // already matched above.
            if (a.HasMultiInstanceBlock && !a.MultiInstanceBlock.Equals(b.MultiInstanceBlock))
            {
                return false;
            }

            if (!a.IsReferenceOnlyMember.Equals(b.IsReferenceOnlyMember))
            {
                return false;
            }

            if (!a.IsUdt.Equals(b.IsUdt))
            {
                return false;
            }

            // object.Equals is used so that a null Udt on either side does not throw.
            if (a.IsUdt && !object.Equals(a.Udt, b.Udt))
            {
                return false;
            }

            if (!a.HasParent.Equals(b.HasParent))
            {
                return false;
            }

            if (a.HasParent && !this.Equals(a.Parent, b.Parent, ignoreSection))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Follows the same recursive scheme as the other overload, but the type check goes through
        /// EqualsType so that arrays and multi-instance type names are handled.
        /// </summary>
        private bool Equals(IInterfaceMember a, IVariableDefinition b, bool ignoreSection)
        {
            this.CheckForIsValid(a, b);

            if (!a.Name.Equals(b.Name))
            {
                return false;
            }

            if (!EqualsType(a.TypeData, b))
            {
                return false;
            }

            if (!ignoreSection && !a.Section.Equals(b.Section))
            {
                return false;
            }

            bool isMultiInstance = a.IsMultiInstance;

            // A multi-instance member whose type display name matches b's SFB type counts as equal
            // at once. The multi-instance block and parent checks below are then skipped.
            if (isMultiInstance && b.IsSfbType && a.TypeData.DisplayName.Equals(b.SfbType))
            {
                return true;
            }

            if (!isMultiInstance.Equals(b.IsMultiInstance))
            {
                return false;
            }

            // When a is a multi-instance it must have a multi-instance block, which is then
            // compared with b's.
            if (isMultiInstance && (!a.HasMultiInstanceBlock || !b.MultiInstanceBlock.Equals(a.MultiInstanceBlock)))
            {
                return false;
            }

            if (!a.HasParent.Equals(b.HasParent))
            {
                return false;
            }

            if (a.HasParent && !this.Equals(a.Parent, b.Parent, ignoreSection))
            {
                return false;
            }

            return true;
        }

        private static bool EqualsType(
            ITypeData typeData,
            IVariableDefinition variableDefinition)
        {
            bool isOperandType = typeData.OperandType == variableDefinition.OperandType;

            // A differing operand type is tolerated only for arrays, leaving the decision to the
            // array comparison below.
            if (!isOperandType && !typeData.IsArray)
            {
                return false;
            }

            bool isMultiInstance = typeData.IsMultiInstance;
            bool isLibraryType = typeData.IsLibraryType;

            // For a non-library multi-instance type, the display name must equal the block name
            // derived from the variable definition.
            if (isMultiInstance && !isLibraryType && GetMultiinstanceTypeNameFromVariableDefinition(typeData, variableDefinition) != typeData.DisplayName)
            {
                return false;
            }

            bool isTypeArray = typeData.IsArray;
            bool isVariableDefinitionArray = variableDefinition.IsArray;

            // When both sides are arrays, the bounds decide the result. For example, a
            // two-dimensional type against a single bound returns false in EqualsArrayBounds.
            if (isTypeArray && isVariableDefinitionArray)
            {
                return EqualsArrayBounds(typeData, variableDefinition);
            }

            // typeData.IsArray == variableDefinition.IsArray
            return isTypeArray == isVariableDefinitionArray;
        }

        private static string GetMultiinstanceTypeNameFromVariableDefinition(
            ITypeData typeData,
            IVariableDefinition variableDefinition)
        {
            // Normal instance blocks are named symbolically but the multi instance value refers to the #Name
            // so the type name has to be ''Name''
            if (!typeData.IsLibraryType)
            {
                return TypeDataUtilities.QuoteBlockName(variableDefinition.MultiInstanceBlock.BlockName);
            }

            // Standard library instance blocks are always referred like #Name where Name is the unquoted
            // name of the block in library.
            return variableDefinition.MultiInstanceBlock.BlockName;
        }

        private static bool EqualsArrayBounds(ITypeData typeData, IVariableDefinition variableDefinition)
        {
            // Reuses the sequence if it already is an array, otherwise materializes it once so
            // that Length and indexing are available.
            var variableArrayBounds = variableDefinition.ArrayBounds as ArrayBounds[] ?? variableDefinition.ArrayBounds.ToArray();

            IDimension[] typeDimensions = typeData.ArrayDimensions;

            // A different dimension count fails before any bounds are read, which keeps the
            // indexed loop below inside both arrays.
            if (typeDimensions.Length != variableArrayBounds.Length)
            {
                return false;
            }

            for (var i = 0; i < typeDimensions.Length; i++)
            {
                // Dimensions are compared pairwise by index, and a mismatch at any position
                // returns false.
                if (!typeDimensions[i].IsDynamic && typeDimensions[i].LowerBound != variableArrayBounds[i].LowerBound
                    || typeDimensions[i].UpperBound != variableArrayBounds[i].UpperBound
                    || typeDimensions[i].IsDynamic != variableArrayBounds[i].IsDynamic)
                {
                    return false;
                }
            }

            return true;
        }

        private void CheckForIsValid(object a, object b)
        {
            // Every comparison calls this first, so no member access below runs on a null
            // argument.
            if (a == null || b == null)
            {
                throw new System.InvalidOperationException("Comparing nullable CompileInterfaceMembers are forbidden.");
            }
        }

        #endregion
    }
}
