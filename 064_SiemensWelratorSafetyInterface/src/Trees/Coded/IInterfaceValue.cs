/*
 * A tree value that can be tied to a user pin and a compile interface member, with a value type, a
 * Vke flag and an operand type. It also offers views of the members it contains.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    internal interface IInterfaceValue : IValue
    {
        IFUserPin AssociatedUserPin { get; }
        bool HasAssociatedUserPin { get; }

        bool HasDataMember { get; }
        ICompileInterfaceMember CompileIntefaceMember { get; }
        InterfaceValueType ValueType { get; }
        bool IsVke { get; }
        bool IsElementaryType { get; }
        TypeClass OperandType { get; }

        /// <summary>
        /// Three views of the contained members: all of them, only the elementary ones, and only
        /// the first level.
        /// </summary>
        IEnumerable<IInterfaceValue> AllContainedMembers { get; }
        IEnumerable<IInterfaceValue> AllContainedElementaryMembers { get; }
        IEnumerable<IInterfaceValue> AllContainedMembersFirstLevel { get; }

        bool HasContainedMembers { get; }

        /// <summary>
        /// The only settable member here, so the dynamic-array flag can be changed after the value
        /// has been built.
        /// </summary>
        bool IsXpDynamicArrayValue { get; set; }
    }
}
