/*
 * Describes one instruction parameter by a name that may differ from the interface member behind
 * it, or that may exist with no member at all. The constructor settles the names up front: without
 * a member a virtual name is required, and with a member an empty virtual name is replaced by the
 * member's name. The member and the related interface are optional, and their getters throw when
 * they are absent, while RealName falls back to the virtual name. The related parameters are
 * required and stored as passed.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Common;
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
using Siemens.Welrator.Safety.Compiler.Interfaces.Messages;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Safety.Compiler.Interfaces.Toolchain;
using Siemens.Welrator.Lang.Common.Interfaces;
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
    /// See: <see cref="IParameterInfo"/>.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{VirtualName + ((HasDataMember && DataMember.Name != VirtualName)? \" OVERRIDES \" + DataMember.Name : \"\")}")]
    internal class ParameterInfo : IParameterInfo
    {
        /// <summary>
        /// Null for a purely virtual parameter; HasInterfaceMember tests exactly this field.
        /// </summary>
        private readonly IInterfaceMember m_DataMember;
        /// <summary>
        /// May be null; HasRelatedInterface records that once at construction.
        /// </summary>
        private readonly IContainedMembersBase<IInterfaceMember> m_RelatedInterface;

        /// <summary>
        /// Creates a new instance of <see cref="ParameterInfo"/>.
        /// </summary>
        public ParameterInfo(IInterfaceMember dataMember, string pVirtualName, IEnumerable<IInstructionParameter> pRelatedParameters, IContainedMembersBase<IInterfaceMember> pRelatedInterface)
        {
            // Rejects only the case where neither a member nor a name is given; for example (null,
            // "EN") makes a virtual parameter named EN, while (null, "") throws.
            if (dataMember == null)
            {
                if (string.IsNullOrEmpty(pVirtualName))
                {
                    throw new ArgumentNullException("dataMember");
                }
            }
            else if (string.IsNullOrEmpty(pVirtualName))
            {
                // Use real name to avoid hectic name replacements.
                pVirtualName = dataMember.Name;
            }

            // Unlike the related interface, the related parameters may not be null, though an
            // empty sequence is accepted.
            if (pRelatedParameters == null)
            {
                throw new ArgumentNullException("pRelatedParameters");
            }

            HasRelatedInterface = pRelatedInterface != null;
            m_RelatedInterface = pRelatedInterface;
            m_DataMember = dataMember;
            VirtualName = pVirtualName;
            RelatedParameters = pRelatedParameters;
        }

        /// <summary>
        /// <see cref="IParameterInfo.InterfaceMember"/>.
        /// </summary>
        public IInterfaceMember InterfaceMember
        {
            get
            {
                // Callers must check HasInterfaceMember first; a purely virtual parameter throws
                // here.
                if (!HasInterfaceMember)
                {
                    throw new InvalidOperationException("The parameter is purely virtual. No Datamember. Check HasDataMember first.");
                }

                return m_DataMember;
            }
        }

        /// <summary>
        /// <see cref="IParameterInfo.HasInterfaceMember"/>.
        /// </summary>
        public bool HasInterfaceMember
        {
            get
            {
                return m_DataMember != null;
            }
        }

        /// <summary>
        /// <see cref="IParameterInfo.VirtualName"/>.
        /// </summary>
        public string VirtualName { get; private set; }

        /// <summary>
        /// <see cref="IParameterInfo.RealName"/>.
        /// </summary>
        public string RealName
        {
            get
            {
                if (HasInterfaceMember)
                {
                    // With a member named IN1 and virtual name X, RealName is IN1 while
                    // VirtualName stays X; without a member both are the same.
                    return InterfaceMember.Name;
                }

                return VirtualName;
            }
        }

        /// <summary>
        /// <see cref="IParameterInfo.RelatedParameters"/>.
        /// </summary>
        public IEnumerable<IInstructionParameter> RelatedParameters { get; private set; }

        /// <summary>
        /// Set only in the constructor, so the answer never changes for the life of the object.
        /// </summary>
        private bool HasRelatedInterface { get; set; }

        /// <summary>
        /// <see cref="IParameterInfo.RelatedInterface"/>.
        /// </summary>
        public IContainedMembersBase<IInterfaceMember> RelatedInterface
        {
            get
            {
                if (!HasRelatedInterface)
                {
                    // A missing related interface raises FCompilerException rather than returning
                    // null.
                    throw new FCompilerException("This parameter has no related interface.");
                }
                return m_RelatedInterface;
            }
        }
    }
}
