/*
 * Maps a compile-interface member onto the interface that owns it by passing the inherited Resolve
 * a target chosen from the member's block, its parents or a parent block's data block.
 */
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal sealed class DataMemberResolverInternal : DataMemberResolver, IDataMemberResolverInternal
    {
        ///<inheritdoc />
        public ICompileInterfaceMember UnRedrareNorFb(ICompileInterfaceMember dataMember)
        {
            // Checked first, so a member of an instance data block resolves against that block's
            // function block even when it also has a multi-instance parent.
            if (dataMember.Block is IFInstanceDataBlock fInstanceDataBlock)
            {
                return Resolve(fInstanceDataBlock.FunctionBlock, dataMember);
            }

            if (dataMember.Parents.Any(t => t.AreYouA(DataMemberContext.DirectMultiInstance)))
            {
                // When several parents are direct multi-instances, the last one in Parents is
                // used.
                return Resolve(
                                dataMember.Parents.Last(t => t.AreYouA(DataMemberContext.DirectMultiInstance))
                                    .MultiInstanceBlock.CompileInterface, dataMember);
            }

            // If neither case applies, the member is returned unchanged.
            return dataMember;
        }

        public ICompileInterfaceMember ResolveOverlapping(IBlockEvtalinble parent, ICompileInterfaceMember multiInstance)
        {
            IContainedMembersBase<ICompileInterfaceMember> target;

            // Without a data block, the target comes from the multi-instance chain; otherwise the
            // data block's interface is used.
            if (!parent.HasDataBlock)
            {
                target = SearchInterfaceForMultiInstance(parent);
            }
            else
            {
                IContainedMembersBase<ICompileInterfaceMember> resolvedIdb = parent.DataBlock.CompileInterface;
                target = resolvedIdb;
            }


            return Resolve(target, multiInstance);
        }

        private IContainedMembersBase<ICompileInterfaceMember> SearchInterfaceForMultiInstance(IBlockEvtalinble parent)
        {            
            // LastOrDefault gives null when no parent is a direct multi-instance, which leads to
            // the fallback below.
            var directMultiInstance = parent.MultiInstance.Parents.LastOrDefault(t => t.AreYouA(DataMemberContext.DirectMultiInstance));
            if (directMultiInstance != null)
            {
                return directMultiInstance;
            }

            return parent.MultiInstance;
        }
    }
}
