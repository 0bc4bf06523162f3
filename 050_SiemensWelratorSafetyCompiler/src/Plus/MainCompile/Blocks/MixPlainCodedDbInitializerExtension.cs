/*
 * Writes initial values into a value database for the preinitializable, non-retain members of an
 * instruction block, taking the values from the evtalinble's own members. The work for each
 * instruction block is built once as a delegate and cached, and later calls only run it. For plain
 * members, the delegate resolves the evtalinble's matching member, reads its value as long and
 * stores that value as the initial value. For plain-coded members, it does the same and also
 * copies the value unchanged into the paired coded member. Release empties the cache so that the
 * delegates are rebuilt on the next call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks
{
    internal class MixPlainCodedDbInitializerExtension : ICodedDbInitializerExtension
    {
        private readonly IBlockInterfaceMemberInformations m_BlockInterfaceMemberInformations;

        private readonly IDataMemberResolver m_DataMemberResolver;

        private readonly IPlainCodedVariableConventions m_PlainCodedVariableConventions;

        /// <summary>
        /// The cache is keyed by instruction block; an entry stays until Release is called.
        /// </summary>
        private readonly Dictionary<IInstructionBlock, Action<IBlockEvtalinble, IValueDatabase>> m_InitActions =
            new Dictionary<IInstructionBlock, Action<IBlockEvtalinble, IValueDatabase>>();

        public MixPlainCodedDbInitializerExtension(
            IBlockInterfaceMemberInformations blockInterfaceMemberInformations,
            IDataMemberResolver dataMemberResolver,
            IPlainCodedVariableConventions plainCodedVariableConventions)
        {
            m_BlockInterfaceMemberInformations = blockInterfaceMemberInformations;
            m_DataMemberResolver = dataMemberResolver;
            m_PlainCodedVariableConventions = plainCodedVariableConventions;
        }

        /// <summary>
        /// All three arguments must be non-null. The first call for a block resolves its member
        /// lists and builds the delegate; later calls reuse that delegate.
        /// </summary>
        public void ExtendInitializeFromPreinitializedMembers(IBlockEvtalinble evtalinble, IInstructionBlock instructionBlock, IValueDatabase valueDatabase)
        {
            if (evtalinble == null)
            {
                throw new ArgumentNullException(nameof(evtalinble));
            }

            if (instructionBlock == null)
            {
                throw new ArgumentNullException(nameof(instructionBlock));
            }

            if (valueDatabase == null)
            {
                throw new ArgumentNullException(nameof(valueDatabase));
            }

            if (!m_InitActions.TryGetValue(instructionBlock, out var initAction))
            {
                initAction = CreateInitAction(instructionBlock);
                m_InitActions.Add(instructionBlock, initAction);
            }

            initAction(evtalinble, valueDatabase);
        }

        public void Release()
        {
            m_InitActions.Clear();
        }

        private Action<IBlockEvtalinble, IValueDatabase> CreateInitAction(IInstructionBlock instructionBlock)
        {
            // The empty starting delegate lets the parts below be combined with +; a block without
            // the HasDbUsed flag gets only this no-op.
            Action<IBlockEvtalinble, IValueDatabase> ret = delegate
            {
            };

            if (m_BlockInterfaceMemberInformations.GetBlockFlags(instructionBlock.Block).HasFlag(BlockFlags.HasDbUsed))
            {
                // Retained members are excluded, so their values are not overwritten with preset
                // initial values.
                var userEditablePlainAndPlainCodedMembers = m_BlockInterfaceMemberInformations.GetMemberInfosFor(instructionBlock.Block)
                    .Where(t => t.VariableSettings.HasFlag(VariableSettings.Preinitializable)
                                && !t.VariableSettings.HasFlag(VariableSettings.RetainValue)).ToList();
                if (userEditablePlainAndPlainCodedMembers.Any(t => t.MemberType == MemberTypeEnum.PlainVariable))
                {
                    // As a multicast delegate, this part runs before the plain-coded part added
                    // below.
                    ret = ret + CreateInitActionForPlainEditableDataMember(instructionBlock, userEditablePlainAndPlainCodedMembers.Where(t => t.MemberType == MemberTypeEnum.PlainVariable));
                }

                if (userEditablePlainAndPlainCodedMembers.Any(t => t.MemberType == MemberTypeEnum.PlainCodedVariable))
                {
                    ret = ret + CreateInitActionForPlainCodedEditableDataMember(instructionBlock, userEditablePlainAndPlainCodedMembers.Where(t => t.MemberType == MemberTypeEnum.PlainCodedVariable));
                }
            }

            return ret;
        }

        private Action<IBlockEvtalinble, IValueDatabase> CreateInitActionForPlainEditableDataMember(IInstructionBlock instructionBlock,
            IEnumerable<IMemberInfo> allPlainEditableMembers)
        {
            // Each named member is expanded into its elementary members; a struct member with
            // three elementary fields contributes three entries.
            var userEditablePlainDataMembersInFb = allPlainEditableMembers
                .SelectMany(t => instructionBlock.CompileInterface.GetChildByName(t.Name).AllElementaryMembers).ToList();

            // The closure captures the member list resolved once at build time; only the value
            // lookups repeat on each call.
            return delegate(IBlockEvtalinble a, IValueDatabase v)
            {
                var typeInstance = v.GetTypeInstance<long>();
                foreach (var plainDataMember in userEditablePlainDataMembersInFb)
                {
                    SetPlainValue(a, plainDataMember, typeInstance);
                }
            };
        }

        private Action<IBlockEvtalinble, IValueDatabase> CreateInitActionForPlainCodedEditableDataMember(IInstructionBlock instructionBlock,
            IEnumerable<IMemberInfo> allEditablePlainCodedMembers)
        {
            var allPlainCodedMembers = allEditablePlainCodedMembers.SelectMany(t => instructionBlock.CompileInterface.GetChildByName(t.Name).AllElementaryMembers);
            var userEdiatablePlainCodedDataMembersInFb = allPlainCodedMembers
                .Select(t =>
                {
                    // ToList forces this check at build time. A plain-coded member without a coded
                    // partner therefore throws on the first call for the block, and nothing is
                    // cached, because Add is never reached.
                    if (!m_PlainCodedVariableConventions.TryGetCodedDataMember(instructionBlock.CompileInterface.Children, t, out var codedDataMember))
                    {
                        throw new InvalidOperationException("No coded data member found for: " + t.Name);
                    }

                    return new { PlainDataMember = t, CodedDataMember = codedDataMember };
                }).ToList();

            return delegate(IBlockEvtalinble a, IValueDatabase v)
            {
                var typeInstance = v.GetTypeInstance<long>();
                foreach (var fbMember in userEdiatablePlainCodedDataMembersInFb)
                {
                    // SetPlainValue returns the value it stored, so the coded member gets exactly
                    // the same number.
                    var plainValue = SetPlainValue(a, fbMember.PlainDataMember, typeInstance);
                    SetCodedMemberValue(plainValue, fbMember.CodedDataMember, a, typeInstance);
                }
            };
        }

        /// <summary>
        /// Maps the block member to the evtalinble's own member, reads its preset value as long,
        /// stores it as the initial value and returns it.
        /// </summary>
        private long SetPlainValue(IBlockEvtalinble a, ICompileInterfaceMember fbMember, IValueDatabaseInstance<long> v)
        {
            var dataMember = m_DataMemberResolver.Resolve<ICompileInterfaceMember>(a.CompileInterfaceMembers, fbMember);
            var value = m_DataMemberResolver.ResolveDataMember(dataMember).GetValue<long>();
            v.SetValue(dataMember, value, ValueDatabaseType.InitialValueDatabase);
            return value;
        }

        /// <summary>
        /// Maps the coded member to the evtalinble's counterpart and stores the plain value
        /// unchanged as its initial value; nothing is read from the coded member itself.
        /// </summary>
        private void SetCodedMemberValue(long plainValue, ICompileInterfaceMember codedDataMember, IBlockEvtalinble blockEvtalinble, IValueDatabaseInstance<long>  valueDatabase)
        {
            var dataMember = m_DataMemberResolver.Resolve<ICompileInterfaceMember>(blockEvtalinble.CompileInterfaceMembers, codedDataMember);
            valueDatabase.SetValue(dataMember, plainValue, ValueDatabaseType.InitialValueDatabase);
        }
    }
}
