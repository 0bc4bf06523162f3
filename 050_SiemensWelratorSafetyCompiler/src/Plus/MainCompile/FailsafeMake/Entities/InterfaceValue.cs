/*
 * Builds an interface value whose qualifier is a path of qualifier identifiers, taken from a tag,
 * a constant, an offset, a data block or a compile interface member. For structured operands it
 * also creates contained values for the members. Each constructor fills the readonly qualifier
 * list once, and Qualifier exposes it. Member-based constructors descend through
 * CreateContainedMembers, AddChildrenToContainedMembers and CreateChildValue, which call back into
 * the member constructors. The standard-value constructors instead use BuildContainedMembers to
 * make one flat level of elementary members.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    [DebuggerDisplay("({ValueType}) {Siemens.Welrator.Safety.Common.Qualifiers.QualifierIdentifier.DebugConvertDisplay(this)}")]
    internal class InterfaceValue : InterfaceValueBase
    {
        /// <summary>
        /// Identifier path for this value, assigned exactly once by whichever constructor runs; it
        /// is never changed afterwards.
        /// </summary>
        private readonly IEnumerable<IQualifierIdentifier> m_QualifierIdentifiers;

        public InterfaceValue(InterfaceValueType valueType, string value, IQualifierIdentifierFactory qualifierIdentifierFactory, bool isVke, TypeClass operandType) : base(valueType, isVke, operandType)
        {
            // Only Tag produces a tag qualifier; every other value type, not just constants, falls
            // through to a constant qualifier for the same string.
            if (valueType == InterfaceValueType.Tag)
            {
                m_QualifierIdentifiers = new List<IQualifierIdentifier>
                {
                    qualifierIdentifierFactory.CreateQualifierForTag(value)
                };
            }
            else
            {
                m_QualifierIdentifiers = new List<IQualifierIdentifier>
                {
                    qualifierIdentifierFactory.CreateQualifierForConstant(value)
                };
            }
        }

        public InterfaceValue(InterfaceValueType valueType, IQualifierIdentifierFactory qualifierIdentifierFactory, bool isVke, TypeClass operandType, uint offset, uint grantLength, GctxMembers gctxMembers) : base(valueType, isVke, operandType)
        {
            // The factory's sequence is stored as returned, without copying it into a list as the
            // other constructors do.
            m_QualifierIdentifiers = qualifierIdentifierFactory.CreateFullyQualifiedIdentifier(operandType, offset, grantLength, gctxMembers);
        }

        public InterfaceValue(IFUserPin userPin, string value, IUdt udt, IQualifierIdentifierFactory qualifierIdentifierFactory, bool isVke, TypeClass operandType)
            : base(userPin, InterfaceValueType.UdtValue, isVke, operandType)
        {
            // Cleared before the loop so the value reports itself as structured even if the UDT
            // has no children.
            IsElementaryType = false;
            m_QualifierIdentifiers = new List<IQualifierIdentifier> { qualifierIdentifierFactory.CreateQualifierForTag(value) };

            // Each direct UDT member gets a child whose path starts with this tag's qualifier; for
            // example, tag T with member A gives the path [T, A].
            foreach (var member in udt.UdtCompileInterface.Children)
            {
                AddContainedMember(new InterfaceValue(qualifierIdentifierFactory, m_QualifierIdentifiers, member));
            }
        }

        /// <summary>
        /// Recursive helper for the tag-with-UDT case: the type is always UdtValue, isVke is always
        /// false and the operand type comes from the member.
        /// </summary>
        private InterfaceValue(IQualifierIdentifierFactory qualifierIdentifierFactory,
                               IEnumerable<IQualifierIdentifier> parentQualifier,
                               ICompileInterfaceMember member)
            : base(InterfaceValueType.UdtValue, false, member.TypeData.OperandType)
        {
            // Only UDT-typed members count as structured and recurse below; any other member is a
            // leaf.
            IsElementaryType = !member.AreYouA(DataMemberContext.Udt);

            // Concat plus ToList gives each child its own copy of the path, leaving the parent's
            // list untouched; for example, parent [T, A] and child B give [T, A, B].
            m_QualifierIdentifiers = parentQualifier.Concat(new[] { qualifierIdentifierFactory.CreateQualifierFor(member, false) }).ToList();

            if (!IsElementaryType)
            {
                foreach (var child in member.Children)
                {
                    AddContainedMember(new InterfaceValue(qualifierIdentifierFactory, m_QualifierIdentifiers, child));
                }
            }
        }

        public InterfaceValue(IFUserPin userPin, InterfaceValueType valueType, string value, IQualifierIdentifierFactory qualifierIdentifierFactory, bool isVke, TypeClass operandType)
            : base(userPin, valueType, isVke, operandType)
        {
            // The check runs only after the base constructor has already received the pin, so it
            // guards this body rather than the base call.
            if (userPin == null)
            {
                throw new ArgumentNullException(nameof(userPin));
            }

            if (valueType == InterfaceValueType.Tag)
            {
                m_QualifierIdentifiers = new List<IQualifierIdentifier>(new[] { qualifierIdentifierFactory.CreateQualifierForTag(value) });
            }
            else
            {
                m_QualifierIdentifiers = new List<IQualifierIdentifier>(new[] { qualifierIdentifierFactory.CreateQualifierForConstant(value) });
            }
        }

        /// <summary>
        /// This is the pin-carrying form used for children, so the same pin reaches every nested
        /// level through CreateContainedMembers.
        /// </summary>
        public InterfaceValue(IFUserPin userPin, ICompileInterfaceMember dataMember, InterfaceValueType valueType, IQualifierIdentifierFactory qualifierIdentifierFactory, bool isVke)
            : base(userPin, dataMember, valueType, isVke)
        {
            m_QualifierIdentifiers = qualifierIdentifierFactory.CreateFullyQualifiedIdentifier(dataMember, false).ToList();
            CreateContainedMembers(userPin, dataMember, valueType, qualifierIdentifierFactory, isVke);
        }

        /// <summary>
        /// The path begins at the data block itself, and each UDT member is resolved against that
        /// block's compile interface.
        /// </summary>
        public InterfaceValue(IFUserPin userPin, IIdentWrapper standardValue, IOfflineBlockBase dataBlock, IQualifierIdentifierFactory qualifierIdentifierFactory,
                              IDataMemberResolverInternal dataMemberResolverInternal)
            : base(userPin, InterfaceValueType.UdtValue, false, standardValue.OperandType)
        {
            m_QualifierIdentifiers = new List<IQualifierIdentifier> { qualifierIdentifierFactory.CreateQualifierFor(dataBlock) };
            BuildContainedMembers(userPin, standardValue, qualifierIdentifierFactory, udtMember => dataMemberResolverInternal.Resolve(dataBlock.CompileInterface, udtMember));
        }

        public InterfaceValue(IFUserPin userPin, IIdentWrapper standardValue, IQualifierIdentifierFactory qualifierIdentifierFactory, IDataMemberResolverInternal dataMemberResolverInternal)
            : base(userPin, InterfaceValueType.UdtValue, false, standardValue.OperandType)
        {
            // The property must be set first because both the qualifier and the resolver lambda
            // read it; the lambda reads it when invoked, not when created.
            CompileIntefaceMember = standardValue.CompileInterfaceMember;
            m_QualifierIdentifiers = qualifierIdentifierFactory.CreateFullyQualifiedIdentifier(CompileIntefaceMember, false).ToList();
            BuildContainedMembers(userPin, standardValue, qualifierIdentifierFactory, udtMember => dataMemberResolverInternal.Resolve(CompileIntefaceMember, udtMember));
        }

        /// <summary>
        /// Children are added only when the operand is a UDT, and they come from
        /// AllElementaryMembers, so nested structure is flattened into one level of resolved leaf
        /// values. Other operand types leave IsElementaryType and the contained members as they
        /// are.
        /// </summary>
        private void BuildContainedMembers(IFUserPin userPin, IIdentWrapper standardValue, IQualifierIdentifierFactory qualifierIdentifierFactory,
                                           Func<IInterfaceMember, ICompileInterfaceMember> resolve)
        {
            if (standardValue.OperandType == TypeClass.Udt)
            {
                IsElementaryType = false;
                foreach (var elementaryMember in standardValue.Udt.UdtCompileInterface.AllElementaryMembers)
                {
                    // Each resolved member goes through the pin constructor, which gives it a
                    // fully qualified path of its own and inherits this value's IsVke.
                    var contained = new InterfaceValue(userPin, resolve(elementaryMember), InterfaceValueType.UdtValue, qualifierIdentifierFactory, IsVke);
                    AddContainedMember(contained);
                }
            }
        }

        /// <summary>
        /// isReference affects only this value's own path, because CreateChildValue always builds
        /// children with isReference false.
        /// </summary>
        public InterfaceValue(ICompileInterfaceMember dataMember, InterfaceValueType valueType, IQualifierIdentifierFactory qualifierIdentifierFactory, bool isVke,
         bool isReference = false) : base(dataMember, valueType, isVke)
        {
            if (dataMember == null)
            {
                throw new ArgumentNullException(nameof(dataMember));
            }

            // The null check follows the base call, so the base constructor has already seen the
            // argument.
            m_QualifierIdentifiers = new List<IQualifierIdentifier>(qualifierIdentifierFactory.CreateFullyQualifiedIdentifier(dataMember, isReference));
            CreateContainedMembers(null, dataMember, valueType, qualifierIdentifierFactory, isVke);
        }

        public override IEnumerable<Interface.Trees.Coded.IQualifierIdentifier> Qualifier
        {
            get { return m_QualifierIdentifiers; }
        }

        private void CreateContainedMembers(IFUserPin userPin, ICompileInterfaceMember dataMember, InterfaceValueType valueType, IQualifierIdentifierFactory qualifierIdentifierFactory, bool isVke)
        {
            // Only members that are UDTs and not Vardef get contained values; any other member
            // ends the recursion with no children.
            if (dataMember.AreYouAAndNotB(DataMemberContext.Udt, DataMemberContext.Vardef))
            {
                AddChildrenToContainedMembers(dataMember, userPin, valueType, qualifierIdentifierFactory, isVke);
            }
        }

        /// <summary>
        /// Walks only the direct children of the parent; deeper levels are built inside the child
        /// constructors when they call CreateContainedMembers themselves.
        /// </summary>
        private void AddChildrenToContainedMembers(IContainedMembersBase<ICompileInterfaceMember> parent, IFUserPin userPin, InterfaceValueType valueType, IQualifierIdentifierFactory qualifierIdentifierFactory, bool isVke)
        {
            foreach (var child in parent.Children)
            {
                var contained = CreateChildValue(userPin, valueType, qualifierIdentifierFactory, isVke, child);
                AddContainedMember(contained);
            }
        }

        private IInterfaceValue CreateChildValue(IFUserPin userPin, InterfaceValueType valueType, IQualifierIdentifierFactory qualifierIdentifierFactory, bool isVke, ICompileInterfaceMember child)
        {
            IInterfaceValue containValue;
            // A null pin selects the pin-less constructor, so a pin-less root stays pin-less all
            // the way down, while a non-null pin is handed to every child.
            if (userPin == null)
            {
                containValue = new InterfaceValue(child, valueType, qualifierIdentifierFactory, isVke, false);
            }
            else
            {
                containValue = new InterfaceValue(userPin, child, valueType, qualifierIdentifierFactory, isVke);
            }

            return containValue;
        }

    }
}
