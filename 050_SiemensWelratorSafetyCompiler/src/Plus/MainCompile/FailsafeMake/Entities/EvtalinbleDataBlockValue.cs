/*
 * Represents one member of a global data block's interface as an evtalinble value, or, through the
 * third constructor, the data block as a whole. Each constructor checks the block, stores it in
 * DataBlock, sets the qualifier path and then expands child members through the base class, which
 * calls back into RecreateAs for every child. RecreateAs builds each child with the same value
 * type, block, evtalinble block and qualifier factory, and keeps the user pin when one is
 * attached, so the whole member tree is built during construction. Values of this kind never
 * report a multi-instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
using Siemens.Welrator.Safety.Model.Enumerations;
using Siemens.Welrator.Safety.Model.CompileInterface;
using Siemens.Welrator.Safety.Model.Trees;
using Siemens.Welrator.Lang.Types;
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
    /// A data member of a <see cref="IBlockEvtalinble"/> block. This represents the interface of a global data block
    /// and <b>not</b>  an interface member of a block.
    /// </summary>
    internal class EvtalinbleDataBlockValue : EvtalinbleInterfaceValueBase
    {
        /// <summary>
        /// Creates an instance of <see cref="EvtalinbleDataBlockValue"/>.
        /// </summary>
        public EvtalinbleDataBlockValue(ICompileInterfaceMember dataMember, InterfaceValueType valueType, IFDataBlock block, IBlockEvtalinble blockEvtalinble, IQualifierIdentifierFactory qualifierIdentifierFactory)
            : base(dataMember, valueType, blockEvtalinble, qualifierIdentifierFactory)
        {
            // The check runs after the base constructor has stored its arguments; a null block
            // stops construction here, before any child is built.
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            // DataBlock must be assigned before CreateContainedMembers, because RecreateAs passes
            // it to each child's constructor, which would throw ArgumentNullException for a null
            // block.
            DataBlock = block;
            // The qualifier list is the data member's full identifier path from the factory,
            // evaluated once into a read-only list so Qualifier returns the same items each time.
            Qualifiers = qualifierIdentifierFactory.CreateFullyQualifiedIdentifier(dataMember).ToList().AsReadOnly();
            // Children are expanded only for members that pass the struct check in the base class;
            // each child is created through RecreateAs and expands its own children in turn, so
            // nested structs are built depth first.
            CreateContainedMembers(dataMember);
        }

        /// <summary>
        /// Same as the first constructor but keeps the user pin; RecreateAs picks this overload
        /// whenever the parent has an associated user pin, so children carry the same pin.
        /// </summary>
        public EvtalinbleDataBlockValue(IFUserPin userPin, ICompileInterfaceMember dataMember, InterfaceValueType valueType, IFDataBlock block, IBlockEvtalinble blockEvtalinble, IQualifierIdentifierFactory qualifierIdentifierFactory)
            : base(userPin, dataMember, valueType, blockEvtalinble, qualifierIdentifierFactory)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            DataBlock = block;
            Qualifiers = qualifierIdentifierFactory.CreateFullyQualifiedIdentifier(dataMember).ToList().AsReadOnly();
            CreateContainedMembers(dataMember);
        }

        /// <summary>
        /// Stands for the whole data block: there is no data member, the operand type is given
        /// directly, and the children come from the block's compile interface instead of from a
        /// member.
        /// </summary>
        public EvtalinbleDataBlockValue(IFUserPin userPin, InterfaceValueType valueType, IFDataBlock block, IBlockEvtalinble blockEvtalinble, IQualifierIdentifierFactory qualifierIdentifierFactory, TypeClass operandType)
            : base(userPin, valueType, blockEvtalinble, qualifierIdentifierFactory, operandType)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            DataBlock = block;
            // The qualifier is a single identifier for the block itself, so the path has exactly
            // one element; children created below get full paths built from their own data
            // members.
            Qualifiers = new List<IQualifierIdentifier>() { qualifierIdentifierFactory.CreateQualifierFor(block) }.AsReadOnly();
            // Every top-level member of the block's compile interface becomes a child through
            // RecreateAs, which uses the data-member constructors, so the struct check of
            // CreateContainedMembers is not applied at this level.
            AddChildrenToContainedMembers(block.CompileInterface);

            // Set after the children are added; the block value is marked as not elementary
            // whatever operand type was passed in.
            IsElementaryType = false;
        }

        /// <summary>
        /// The containing block.
        /// </summary>
        public override IFDataBlock DataBlock { get; }

        /// <summary>
        /// <see cref="IHasMultiInstance.HasMultiInstance"/>.
        /// </summary>
        public override bool HasMultiInstance
        {
            get
            {
                // Callers that test this first never reach the MultiInstance getter, which throws
                // for this class.
                return false;
            }
        }

        /// <summary>
        /// <see cref="IHasMultiInstance.MultiInstance"/>.
        /// </summary>
        public override ICompileInterfaceMember MultiInstance
        {
            get
            {
                // Because HasMultiInstance is always false here, this getter throws on every call.
                throw new NotSupportedException("A EvtalinbleDataBlockValue does not have a MultiInstance data member.");
            }
        }

        /// <summary>
        /// <see cref="IEvtalinbleValue.GetDataMemberByName"/>
        /// </summary>
        public override ICompileInterfaceMember GetDataMemberByName(string name)
        {
            // The name is looked up in the whole compile interface of the block, not only among
            // this value's own children, so a child value and the block value give the same result
            // for the same name.
            return DataBlock.CompileInterface.GetCompileInterfaceMember(name);
        }

        /// <summary>
        /// Called by the base class for every child while this object's constructor is still
        /// running, so it may rely only on state set before CreateContainedMembers or
        /// AddChildrenToContainedMembers is called.
        /// </summary>
        protected override IEvtalinbleValue RecreateAs(ICompileInterfaceMember newDataMember)
        {
            if (HasAssociatedUserPin)
            {
                return new EvtalinbleDataBlockValue(AssociatedUserPin, newDataMember, ValueType, DataBlock, BlockEvtalinble, QualifierIdentifierFactory);
            }
            else
            {
                // Without a user pin the child uses the constructor without one, so a pin is never
                // introduced below the level where it was set.
                return new EvtalinbleDataBlockValue(newDataMember, ValueType, DataBlock, BlockEvtalinble, QualifierIdentifierFactory);
            }
        }
    }
}
