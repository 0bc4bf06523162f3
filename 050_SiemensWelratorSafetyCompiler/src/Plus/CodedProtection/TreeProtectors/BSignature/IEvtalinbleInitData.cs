/*
 * Get-only inputs passed with each compile interface member to member initializers, matching the
 * second argument of ICodedMemberInitializer.Initialize and of ProtectMember.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature
{
    /// <summary>
    /// Inputs for initializing and protecting the data members of one evtalinble block.
    /// </summary>
    internal interface IEvtalinbleInitData
    {
        /// <summary>
        /// Keyed by data member, so each member maps to at most one protection element.
        /// </summary>
        Dictionary<ICompileInterfaceMember, IDataMemberInitProtectionElement> AssociatedProtectionElements { get; }

        IBlockEvtalinble BlockEvtalinble { get; }

        ICodedTree CodedTree { get; }

        int InstanceBSum { get; }

        bool IsNotCalledOrSharedDb { get; }

        IValueDatabase ValueDatabase { get; }

        /// <summary>
        /// Has the same member and data signature as ICodedMemberInitializer.Initialize, so an
        /// initializer can pass a member on for protection together with the data it received.
        /// </summary>
        Action<ICompileInterfaceMember, IEvtalinbleInitData> ProtectMember { get; }
    }
}
