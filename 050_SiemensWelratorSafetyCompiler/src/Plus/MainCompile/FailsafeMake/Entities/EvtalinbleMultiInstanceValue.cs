/*
 * Represents a member reached through a multi-instance, storing the multi-instance member
 * alongside the member's own data member. Both constructors reject a null multi-instance, store
 * it, set the qualifier path from the data member and expand children. RecreateAs gives every
 * child the same multi-instance, so a whole nested struct shares one. The data block, the name
 * lookup and the multi-instance queries are all answered from that stored member.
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
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.Common;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    /// <summary>
    /// A data member of a <see cref="IBlockEvtalinble"/> block.
    /// </summary>
    internal class EvtalinbleMultiInstanceValue : EvtalinbleInterfaceValueBase
    {
        /// <summary>
        /// The multi-instance shared by this value and all its children; it is the source for the
        /// data block and for name lookups.
        /// </summary>
        private readonly ICompileInterfaceMember m_MultiInstance;

        /// <summary>
        /// Creates an instance of <see cref="EvtalinbleMultiInstanceValue"/>.
        /// </summary>
        public EvtalinbleMultiInstanceValue(ICompileInterfaceMember dataMember, InterfaceValueType valueType, ICompileInterfaceMember multiInstance, IBlockEvtalinble blockEvtalinble, IQualifierIdentifierFactory qualifierIdentifierFactory)
            : base(dataMember, valueType, blockEvtalinble, qualifierIdentifierFactory)
        {
            // Rejected before anything uses it, since DataBlock and GetDataMemberByName
            // dereference it.
            if (multiInstance == null)
            {
                throw new ArgumentNullException("multiInstance");
            }

            // Must be set before CreateContainedMembers, because RecreateAs passes it to each
            // child's constructor, which would throw on null.
            m_MultiInstance = multiInstance;
            // Same as for the data-block value: the data member's full identifier path, evaluated
            // once into a read-only list.
            Qualifiers = qualifierIdentifierFactory.CreateFullyQualifiedIdentifier(dataMember).ToList().AsReadOnly();
            CreateContainedMembers(dataMember);
        }

        /// <summary>
        /// Sets userPin for multi instance members.
        /// </summary>
        public EvtalinbleMultiInstanceValue(IFUserPin userPin, ICompileInterfaceMember dataMember, InterfaceValueType valueType, ICompileInterfaceMember multiInstance, IBlockEvtalinble blockEvtalinble, IQualifierIdentifierFactory qualifierIdentifierFactory)
            : base(userPin, dataMember, valueType, blockEvtalinble, qualifierIdentifierFactory)
        {
            if (multiInstance == null)
            {
                throw new ArgumentNullException("multiInstance");
            }

            m_MultiInstance = multiInstance;
            Qualifiers = qualifierIdentifierFactory.CreateFullyQualifiedIdentifier(dataMember).ToList().AsReadOnly();
            // Children created here carry the user pin too, since RecreateAs selects the pin
            // overload when HasAssociatedUserPin is true.
            CreateContainedMembers(dataMember);
        }

        /// <summary>
        /// <see cref="IEvtalinbleValue.DataBlock"/>.
        /// </summary>
        public override IFDataBlock DataBlock
        {
            get
            {
                // The block is the one owning the multi-instance member; the as cast yields null
                // when that block is not an IFDataBlock, so callers get null rather than an
                // exception.
                return m_MultiInstance.Block as IFDataBlock;
            }
        }

        /// <summary>
        /// <see cref="IHasMultiInstance.HasMultiInstance"/>.
        /// </summary>
        public override bool HasMultiInstance
        {
            get
            {
                // Always true here, so MultiInstance can be read without throwing.
                return true;
            }
        }

        /// <summary>
        /// <see cref="IHasMultiInstance.MultiInstance"/>.
        /// </summary>
        public override ICompileInterfaceMember MultiInstance
        {
            get
            {
                return m_MultiInstance;
            }
        }

        /// <summary>
        /// <see cref="IEvtalinbleValue.GetDataMemberByName"/>
        /// </summary>
        public override ICompileInterfaceMember GetDataMemberByName(string name)
        {
            // Searches only the children of the multi-instance member, unlike the data-block
            // value, which searches a whole block interface.
            return m_MultiInstance.GetChildByName(name);
        }

        /// <summary>
        /// Runs while the parent is being constructed; it uses only the stored multi-instance and
        /// base state, both assigned before children are expanded.
        /// </summary>
        protected override IEvtalinbleValue RecreateAs(ICompileInterfaceMember newDataMember)
        {
            if (HasAssociatedUserPin)
            {
                // Each child gets the parent's multi-instance rather than one of its own, so
                // nested members all report the same MultiInstance and DataBlock.
                return new EvtalinbleMultiInstanceValue(AssociatedUserPin, newDataMember, ValueType, m_MultiInstance, BlockEvtalinble, QualifierIdentifierFactory);
            }
            else
            {
                return new EvtalinbleMultiInstanceValue(newDataMember, ValueType, m_MultiInstance, BlockEvtalinble, QualifierIdentifierFactory);
            }
        }
    }
}
