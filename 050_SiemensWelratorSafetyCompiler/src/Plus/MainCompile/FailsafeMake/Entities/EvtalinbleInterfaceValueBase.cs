/*
 * Holds the state shared by every evtalinble interface value: the owning evtalinble block, the
 * qualifier factory and the qualifier path that the derived constructors fill in. The base
 * constructors only store the evtalinble block and the factory; each derived constructor then sets
 * Qualifiers and asks for its children. Child expansion goes from CreateContainedMembers to
 * AddChildrenToContainedMembers, which calls the derived RecreateAs for each child and adds the
 * result to the contained members, so the recursion stops at members without children or that fail
 * the struct check. The abstract members let each derived class decide where its data block and
 * named members come from and whether it has a multi-instance.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Interfaces.Common;
using Siemens.Welrator.Safety.Compiler.Interfaces.GSD;
using Siemens.Welrator.Safety.Compiler.Interfaces.Entities;
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Toolchain;
using Siemens.Welrator.Safety.Interface.Trees;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.Platform.Interfaces.Factories;
using Siemens.Welrator.Lang.DpTypes;
using Siemens.Welrator.Safety.Model.FOM;
using Siemens.Welrator.Safety.Model.Common;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Safety.Model.Enumerations;
using Siemens.Welrator.Safety.Model.CompileInterface;
using Siemens.Welrator.Safety.Model.Trees;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Interfaces.Messages;
using Siemens.Welrator.Safety.Compiler.Interfaces.Services;
using Siemens.Welrator.Safety.Common.Services;
using Siemens.Welrator.Safety.Compiler.Interfaces.Services.TypeCheck;
using Siemens.Welrator.Safety.Compiler.Interfaces.Services.TypeCheck.Container;
using Siemens.Welrator.Safety.Compiler.Interfaces.Services.TypeCheck.Container.Adapters;
using Siemens.Welrator.Safety.Compiler.Interfaces.Services.TypeCheck.Member;
using Siemens.Welrator.Safety.Compiler.Interfaces.Services.TypeCheck.Member.Adapters;
using Siemens.Welrator.Safety.Compiler.Interfaces.Services.TypeCheck.Rendering;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.Instructions;
using Siemens.Welrator.Safety.Compiler.Interfaces.ErrorHandling;
using Siemens.Welrator.Lang.IdentManager;
using Siemens.Welrator.Lang.IdentManager.Interfaces;
using Siemens.Welrator.Safety.Compiler.Plus.PLLanguages.CompileInterface;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.Common;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    /// <summary>
    /// A data member of a <see cref="IBlockEvtalinble"/> block.
    /// </summary>
    internal abstract class EvtalinbleInterfaceValueBase : InterfaceValueBase, IEvtalinbleValue
    {
        /// <summary>
        /// <see cref="IEvtalinbleValue.BlockEvtalinble"/>.
        /// </summary>
        public IBlockEvtalinble BlockEvtalinble { get; private set; }

        /// <summary>
        /// <see cref="IEvtalinbleValue.IsLocalOf"/>.
        /// </summary>
        public bool IsLocalOf(IBlockEvtalinble blockEvtalinble)
        {
            // A value counts as local only to the same evtalinble block, as decided by that
            // block's Equals.
            return BlockEvtalinble.Equals(blockEvtalinble);
        }

        /// <summary>
        /// <see cref="IEvtalinbleValue.DataBlock"/>.
        /// </summary>
        public abstract IFDataBlock DataBlock { get; }

        /// <summary>
        /// <see cref="IHasMultiInstance.HasMultiInstance"/>.
        /// </summary>
        public abstract bool HasMultiInstance { get; }

        /// <summary>
        /// <see cref="IHasMultiInstance.MultiInstance"/>.
        /// </summary>
        public abstract ICompileInterfaceMember MultiInstance { get; }

        /// <summary>
        /// <see cref="IEvtalinbleValue.GetDataMemberByName"/>
        /// </summary>
        public abstract ICompileInterfaceMember GetDataMemberByName(string name);

        /// <summary>
        /// Must build a new value of the derived type for the given child member, carrying over the
        /// user pin, value type, evtalinble block and factory; since it runs from the constructors,
        /// implementations must not depend on state set after child expansion.
        /// </summary>
        protected abstract IEvtalinbleValue RecreateAs(ICompileInterfaceMember newDataMember);

        /// <summary>
        /// Stored so RecreateAs can hand the same factory to every child.
        /// </summary>
        protected IQualifierIdentifierFactory QualifierIdentifierFactory { get; private set; }

        /// <summary>
        /// Left null by the base constructors, so it holds a value only after a derived constructor
        /// assigns it.
        /// </summary>
        protected IEnumerable<IQualifierIdentifier> Qualifiers { get; set; }

        public override IEnumerable<IQualifierIdentifier> Qualifier
        {
            get
            {
                // Returns the stored sequence itself, so callers see exactly the list the derived
                // constructor assigned.
                return Qualifiers;
            }
        }

        /// <summary>
        /// Creates an instance of <see cref="EvtalinbleInterfaceValueBase"/>.
        /// </summary>
        protected EvtalinbleInterfaceValueBase(IFUserPin userPin, ICompileInterfaceMember dataMember, InterfaceValueType valueType, IBlockEvtalinble blockEvtalinble, IQualifierIdentifierFactory qualifierIdentifierFactory)
            : base(userPin, dataMember, valueType, false)
        {
            // These assignments run after the InterfaceValueBase constructor and before the
            // derived constructor body, so RecreateAs can already use them while children are
            // built.
            BlockEvtalinble = blockEvtalinble;
            QualifierIdentifierFactory = qualifierIdentifierFactory;
        }

        /// <summary>
        /// Creates an instance of <see cref="EvtalinbleInterfaceValueBase"/>.
        /// </summary>
        protected EvtalinbleInterfaceValueBase(IFUserPin userPin, InterfaceValueType valueType, IBlockEvtalinble blockEvtalinble, IQualifierIdentifierFactory qualifierIdentifierFactory, TypeClass operandType)
            : base(userPin, valueType, false, operandType)
        {
            // This overload has no data member; the operand type goes to InterfaceValueBase
            // instead.
            BlockEvtalinble = blockEvtalinble;
            QualifierIdentifierFactory = qualifierIdentifierFactory;
        }

        /// <summary>
        /// Creates an instance of <see cref="EvtalinbleInterfaceValueBase"/>.
        /// </summary>
        protected EvtalinbleInterfaceValueBase(ICompileInterfaceMember dataMember, InterfaceValueType valueType, IBlockEvtalinble blockEvtalinble, IQualifierIdentifierFactory qualifierIdentifierFactory)
            : base(dataMember, valueType, false)
        {
            BlockEvtalinble = blockEvtalinble;
            QualifierIdentifierFactory = qualifierIdentifierFactory;
        }

        /// <summary>
        /// Only members for which AreYouAAndNotB with Struct and ElementaryArray returns true get
        /// children; for any other member the recursion ends here with no contained members.
        /// </summary>
        protected void CreateContainedMembers(ICompileInterfaceMember dataMember)
        {
            if (dataMember.AreYouAAndNotB(DataMemberContext.Struct, DataMemberContext.ElementaryArray))
            {
                AddChildrenToContainedMembers(dataMember);
            }
        }

        /// <summary>
        /// Takes either a single member or a whole compile interface, since the derived classes use
        /// both as a source of Children.
        /// </summary>
        protected void AddChildrenToContainedMembers(IContainedMembersBase<ICompileInterfaceMember> containedMembers)
        {
            foreach (var compileInterfaceChild in containedMembers.Children)
            {
                // Each child is a new value built by the derived class; its own constructor
                // expands its children before returning, so the tree below this child is complete
                // when it is added.
                var child = RecreateAs(compileInterfaceChild);

                // Children are added in the order Children yields them.
                AddContainedMember(child);
            }
        }
    }
}
