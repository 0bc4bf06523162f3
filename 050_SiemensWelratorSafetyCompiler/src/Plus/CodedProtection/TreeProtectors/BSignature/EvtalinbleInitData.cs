/*
 * Bundles the values needed to initialise data members of one block instance into a single object
 * whose properties are set once in the constructor. ProtectMember is a callback that receives a
 * member together with this same data object, so a caller can protect members without passing the
 * pieces separately.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature
{
    internal class EvtalinbleInitData : IEvtalinbleInitData
    {
        /// <summary>
        /// No argument is checked for null; each value is stored as given.
        /// </summary>
        public EvtalinbleInitData(
            IBlockEvtalinble blockEvtalinble,
            int instanceBSum,
            bool isNotCalledOrSharedDb,
            Dictionary<ICompileInterfaceMember, IDataMemberInitProtectionElement> associatedProtectionElements,
            ICodedTree codedTree,
            IValueDatabase valueDatabase,
            Action<ICompileInterfaceMember, IEvtalinbleInitData> protectMember)
        {
            BlockEvtalinble = blockEvtalinble;
            InstanceBSum = instanceBSum;
            IsNotCalledOrSharedDb = isNotCalledOrSharedDb;
            AssociatedProtectionElements = associatedProtectionElements;
            CodedTree = codedTree;
            ValueDatabase = valueDatabase;
            ProtectMember = protectMember;
        }

        public IBlockEvtalinble BlockEvtalinble { get; }
        public int InstanceBSum { get; }
        public bool IsNotCalledOrSharedDb { get; }
        public Dictionary<ICompileInterfaceMember, IDataMemberInitProtectionElement> AssociatedProtectionElements { get; }
        public IValueDatabase ValueDatabase { get; }
        /// <summary>
        /// Invoked with the member to protect and the init data it belongs to.
        /// </summary>
        public Action<ICompileInterfaceMember, IEvtalinbleInitData> ProtectMember { get; }
        public ICodedTree CodedTree { get; }
    }
}
