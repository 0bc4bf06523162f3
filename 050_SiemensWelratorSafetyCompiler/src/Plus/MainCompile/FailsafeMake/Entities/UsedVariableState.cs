/*
 * Records which compile interface members are used and answers IsUsed for members on data blocks.
 * AddUsed stores a value and its member directly and marks the state unresolved. The next IsUsed
 * then runs Resolve, which walks the block evtalinbles of every coded instance callable in the
 * coded tree. For each used value whose evtalinble has no data block, the matching member inside
 * every instance embedding that evtalinble is recorded as a propagated use. SetCodedTree must be
 * called before the first IsUsed that triggers a resolve, because Resolve reads the tree.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class UsedVariableState : IUsedVariableState, ISetCodedTree
    {
        #region ctor(s)

        public UsedVariableState(IDataMemberResolverInternal dataMemberResolverInternal, IInterfaceValueFactory interfaceValueFactory)
        {
            m_DataMemberResolverInternal = dataMemberResolverInternal;
            m_InterfaceValueFactory  = interfaceValueFactory;
            // Values are de-duplicated with type-ignoring equality, while members use the default
            // equality of ICompileInterfaceMember.
            m_UsedEvtalinbleValues = new HashSet<IEvtalinbleValue>(ValueEqualityComparer.EvtalinbleValueWithoutType);
            m_UsedCompileInterfaceMembers = new HashSet<ICompileInterfaceMember>();
            m_Resolved = false;
            m_UsedPropagatedCompileInterfaceMembers = new HashSet<ICompileInterfaceMember>();
        }
 
        #endregion

        #region IUsedVariableState Members

        public bool IsUsed(ICompileInterfaceMember compileInterfaceMember)
        {
            if (compileInterfaceMember == null)
            {
                throw new ArgumentNullException("compileInterfaceMember");
            }

            // Only members on an IFDataBlock are accepted, and any other member throws
            // NotSupportedException before any resolving happens.
            if (!(compileInterfaceMember.HasBlock && compileInterfaceMember.Block is IFDataBlock))
            {
                throw new NotSupportedException("There is no (correct working) support for interface members which are not on a data block.");
            }

            // Resolving happens lazily, at most once between AddUsed calls.
            Resolve();

            // A member counts as used when it was added directly or reached by propagation.
            return m_UsedCompileInterfaceMembers.Contains(compileInterfaceMember) || m_UsedPropagatedCompileInterfaceMembers.Contains(compileInterfaceMember);
        }

        public void AddUsed(IEvtalinbleValue evtalinbleValue)
        {
            if (evtalinbleValue == null)
            {
                throw new ArgumentNullException("evtalinbleValue");
            }

            // This is set before the check, so a value that is then rejected still leaves the
            // state marked unresolved.
            m_Resolved = false;
            // Rejects a value on an evtalinble without a data block that has parent evtalinbles,
            // before it is recorded.
            CheckForUnsupportedMultiInstanceInMultiInstance(evtalinbleValue.BlockEvtalinble);

            Add(evtalinbleValue);
        }

        /// <summary>
        /// Replacing the tree does not reset the resolved flag, so results computed against an
        /// earlier tree stay in place until the next AddUsed.
        /// </summary>
        public void SetCodedTree(ICodedTree codedTree)
        {
            if (codedTree == null)
            {
                throw new ArgumentNullException("codedTree");
            }

            m_CodedTree = codedTree;
        }

        private void Resolve()
        {
            if (!m_Resolved)
            {
                // The flag is set before the work, so if resolving throws, later IsUsed calls do
                // not retry until AddUsed clears it.
                m_Resolved = true;


                // Propagated members are rebuilt from scratch on each pass, while directly added
                // members are kept.
                m_UsedPropagatedCompileInterfaceMembers.Clear();
                // Cache from multi-instance member to its evtalinble on the function block, shared
                // by all values in this pass.
                var multiInstanceToBlockEvtalinbleOnFbMap = new Dictionary<ICompileInterfaceMember, IBlockEvtalinble>();
                // This holds only the top-level evtalinbles of coded instance callables, and
                // nested ones are reached by recursion. ToList stops the query from being
                // re-evaluated for every used value.
                var allInstanciatedMultiInstances =
                    m_CodedTree.InstanceBlockCallables.Where(t => t.IsCoded)
                    .SelectMany(t => t.BlockEvtalinbles).ToList();

                // Only values whose evtalinble has no data block are propagated into the instances
                // that embed them.
                m_UsedEvtalinbleValues.Where(z => !z.BlockEvtalinble.HasDataBlock).
                    ForEach(z => Resolve(z, allInstanciatedMultiInstances, multiInstanceToBlockEvtalinbleOnFbMap));
            }
        }
        
        /// <summary>
        /// An evtalinble with no data block but with parent evtalinbles is the case the exception
        /// message calls a multi-instance in a multi-instance. Count() enumerates the parents to
        /// decide.
        /// </summary>
        private void CheckForUnsupportedMultiInstanceInMultiInstance(IBlockEvtalinble blockEvtalinble)
        {
            if( !blockEvtalinble.HasDataBlock && blockEvtalinble.ParentEvtalinbles.Count() != 0 )
            {
                throw new NotSupportedException("Someone has programmed an unsupported MultiInstanceInMultiInstance on an FB");
            }
        }

        private void Resolve(
            IEvtalinbleValue evtalinbleValue,
            IEnumerable<IBlockEvtalinble> allInstanciatedMultiInstances,
            Dictionary<ICompileInterfaceMember, IBlockEvtalinble> multiInstanceToBlockEvtalinbleOnFbMap)
        {
            // The same cache is passed in for every value, so each multi-instance member is mapped
            // to its function block evtalinble only once per pass.
            MapMultiInstanceToAllInstances(allInstanciatedMultiInstances, evtalinbleValue, multiInstanceToBlockEvtalinbleOnFbMap);
        }

        /// <summary>
        /// Recurses depth first through nested block evtalinbles. A match on the evtalinble itself
        /// or on its callable marks the corresponding member in that instance as used.
        /// </summary>
        private void MapMultiInstanceToAllInstances(
            IEnumerable<IBlockEvtalinble> evtalinbles,
            IEvtalinbleValue evtalinbleValue,
            Dictionary<ICompileInterfaceMember, IBlockEvtalinble> multiInstanceToBlockEvtalinbleOnFbMap)
            
        {
            foreach (var blockEvtalinble in evtalinbles)
            {
                // Every visited evtalinble is mapped, whether or not it matches, so each needs a
                // MultiInstance member that resolves to an evtalinble in the coded tree.
                var evtalinbleOnFb = GetMultiInstanceOnFb(multiInstanceToBlockEvtalinbleOnFbMap, blockEvtalinble);

                if (evtalinbleOnFb.Equals(evtalinbleValue.BlockEvtalinble) ||
                    evtalinbleOnFb.Callable.Equals(evtalinbleValue.BlockEvtalinble))
                {
                    // Picks, from this instance's members, the one corresponding to the used
                    // value's member, and the last argument is passed as is.
                    var compileInterfaceMemberOfCalledBlock =
                        m_DataMemberResolverInternal.Resolve<ICompileInterfaceMember>(
                            blockEvtalinble.CompileInterfaceMembers,
                            evtalinbleValue.CompileIntefaceMember,
                            1 );

                    // The VKE flag and value type come from the used value, but only the member of
                    // the created value is stored.
                    AddPropagated(
                        m_InterfaceValueFactory.CreateInterfaceValue(
                            compileInterfaceMemberOfCalledBlock,
                            m_CodedTree,
                            evtalinbleValue.IsVke,
                            evtalinbleValue.ValueType));
                }
                // The recursion runs for every child whether or not this level matched, so a value
                // embedded at several depths is propagated at each of them.
                MapMultiInstanceToAllInstances(blockEvtalinble.BlockEvtalinbles, evtalinbleValue, multiInstanceToBlockEvtalinbleOnFbMap);
            }
        }

        /// <summary>
        /// Maps the multi-instance of an instance data block evtalinble back to its evtalinble on
        /// the function block, and caches the result per member.
        /// </summary>
        private IBlockEvtalinble GetMultiInstanceOnFb(Dictionary<ICompileInterfaceMember, IBlockEvtalinble> multiInstanceToBlockEvtalinbleOnFbMap, IBlockEvtalinble blockEvtalinbleOnIdb)
        {
            IBlockEvtalinble retValue;
            var multiInstancePseudoInput = blockEvtalinbleOnIdb.MultiInstance;
            if (!multiInstanceToBlockEvtalinbleOnFbMap.TryGetValue(multiInstancePseudoInput, out retValue))
            {
                // On a cache miss, the instance data block member is converted to its function
                // block counterpart and that member's evtalinble is looked up in the tree. Add
                // cannot collide here because the key was just found missing.
                var multiInstanceReal = m_DataMemberResolverInternal.UnRedrareNorFb(multiInstancePseudoInput);
                retValue = m_CodedTree.GetEvtalinbleFor<IBlockEvtalinble>(multiInstanceReal);
                multiInstanceToBlockEvtalinbleOnFbMap.Add(multiInstancePseudoInput, retValue);
            }
            return retValue;
        }

        private void Add(IEvtalinbleValue evtalinbleValue)
        {
            m_UsedEvtalinbleValues.Add(evtalinbleValue);
            // The member set is what IsUsed checks for direct use, and the value set is what
            // Resolve propagates from.
            m_UsedCompileInterfaceMembers.Add(evtalinbleValue.CompileIntefaceMember);
        }

        private void AddPropagated(IInterfaceValue evtalinbleValue) // only its member is read: a created interface value serves too
        {
            m_UsedPropagatedCompileInterfaceMembers.Add(evtalinbleValue.CompileIntefaceMember);
        }
        #endregion

        #region Fields

        private readonly IDataMemberResolverInternal m_DataMemberResolverInternal;
        private readonly IInterfaceValueFactory m_InterfaceValueFactory;
        private readonly HashSet<IEvtalinbleValue> m_UsedEvtalinbleValues;
        private readonly HashSet<ICompileInterfaceMember> m_UsedCompileInterfaceMembers;
        private readonly HashSet<ICompileInterfaceMember> m_UsedPropagatedCompileInterfaceMembers;
        private ICodedTree m_CodedTree;
        /// <summary>
        /// False after construction and after every AddUsed, and true once Resolve has started a
        /// pass.
        /// </summary>
        private bool m_Resolved;

        #endregion
    }
}
