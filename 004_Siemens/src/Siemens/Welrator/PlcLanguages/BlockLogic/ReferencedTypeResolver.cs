/*
 * Decides the type class of an instruction parameter. GetType receives the statement's own list of
 * type operands. An explicit resolver returns a fixed type and ignores that list. A referenced
 * resolver returns the entry at its RefType index. A mapped resolver looks up that entry in a
 * table of type names built at construction and returns the type parsed from the mapped name.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using TypeClass_e = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal abstract class TypeResolver
    {
        public abstract TypeClass GetType(IReadOnlyList<TypeClass> instructionTypes);
    }

    internal class ReferencedTypeResolver : TypeResolver
    {
        public int RefType { get; }

        public ReferencedTypeResolver(int refType)
        {
            RefType = refType;
        }

        public override TypeClass GetType(IReadOnlyList<TypeClass> instructionTypes)
        {
            // Any index beyond the last entry fails here; for example, RefType 2 with two types
            // gives 2 > 1 and throws.
            if (RefType > instructionTypes.Count - 1)
            {
                throw new CompilerException("Type operand not initialized");
            }

            return instructionTypes[RefType];
        }
    }

    internal class MappedTypeResolver : ReferencedTypeResolver
    {
        private readonly PEDictionary<TypeClass, string> m_typeValueMap = new PEDictionary<TypeClass, string>();

        /// <summary>
        /// keyValues is read in pairs: keyValues[0] is the source type name and keyValues[1] is the
        /// result name, then [2] and [3], and so on.
        /// </summary>
        public MappedTypeResolver(int refType, params string[] keyValues) : base(refType)
        {
            for (int i = 0; i < keyValues.Length; i += 2)
            {
                TypeClass type = Public.BlockInterface.OperandTypeUtilites.AsOperandType(keyValues[i]);
                string value = keyValues[i + 1];
                m_typeValueMap[type] = value;
            }
        }

        public override TypeClass GetType(IReadOnlyList<TypeClass> instructionTypes)
        {
            TypeClass typeClass = base.GetType(instructionTypes);
            // The type is first chosen by position through the base class; only then is it
            // translated through the table.
            string value = m_typeValueMap[typeClass];
            return Public.BlockInterface.OperandTypeUtilites.AsOperandType(value);
        }
    }

    internal class ExplicitTypeResolver : TypeResolver
    {
        private readonly TypeClass m_Type;

        public ExplicitTypeResolver(TypeClass type)
        {
            m_Type = type;
        }

        /// <summary>
        /// The list is never read, which is why PlusParameterInfo.PredefinedType can pass null.
        /// </summary>
        public override TypeClass GetType(IReadOnlyList<TypeClass> instructionTypes)
        {
            return m_Type;
        }

        /// <summary>
        /// A single shared instance; the parameterless PlusParameterInfo constructor uses it.
        /// </summary>
        public static TypeResolver Undef { get; } = new ExplicitTypeResolver(TypeClass_e.Undef);
    }
}
