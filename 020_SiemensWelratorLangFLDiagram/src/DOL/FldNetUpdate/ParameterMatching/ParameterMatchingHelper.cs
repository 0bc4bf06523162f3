/*
 * Maps the parameters of an old interface to those of a new one. A mapper asks for each old index
 * in turn and records one NewParaNumRelation per index. Block interfaces and generic instruction
 * interfaces use different mappers. EnsureUniqueNewParaNums can then be run on the list to
 * invalidate new indices claimed by more than one old parameter.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CallUpdate;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.ParameterMatching
{
    internal static class ParameterMatchingHelper
    {
        #region services
        /// <summary>
        /// Builds one relation per old index from 0 to count−1, so list position equals
        /// OldParaIndex. A count of 0 gives an empty list.
        /// </summary>
        private static IList<NewParaNumRelation> GetListOfNewParaNums(
            IParameterMapper parameterMapper, int countOfOldParameters)
        {
            IList<NewParaNumRelation> newParaNumRelations = new List<NewParaNumRelation>(countOfOldParameters);

            for (int i = 0; i < countOfOldParameters; i++)
            {
                GetNewParaNumMatchType object_new_para_num_match_type;
                int newParaIndex = parameterMapper.Map(i, out object_new_para_num_match_type);

                NewParaNumRelation newParaNumRelation = new NewParaNumRelation()
                {
                    OldParaIndex = i,
                    NewParaIndex = newParaIndex,
                    MatchType = object_new_para_num_match_type
                };

                newParaNumRelations.Add(newParaNumRelation);
            }

            return newParaNumRelations;
        }

        public static IList<NewParaNumRelation> GetListOfNewParaNums(
            IBlockInterfaceInfoInternal oldInterface, IBlockInterfaceInfoInternal newInterface)
        {
            BlockInterfaceParameterMapper parameterMapper = 
                new BlockInterfaceParameterMapper(oldInterface, newInterface);

            // A null parameter list counts as zero parameters, which yields an empty result
            // without consulting the mapper.
            int countOfOldParameters = oldInterface.BlockParameterInfos == null ? 0 :
                oldInterface.BlockParameterInfos.Count;

            // The list comes back as a read-only wrapper, so adding or removing entries throws
            // NotSupportedException. The relation objects inside stay mutable, which
            // EnsureUniqueNewParaNums depends on.
            return GetListOfNewParaNums(parameterMapper, countOfOldParameters).ToList().AsReadOnly();
        }

        public static IList<NewParaNumRelation> GetListOfNewParaNums(
            ILibraryParameterInfo[] oldGenericInterface, ILibraryParameterInfo[] newGenericInterface)
        {
            InstructionParameterMapper parameterMapper = new InstructionParameterMapper(
                oldGenericInterface, 
                newGenericInterface);

            // oldGenericInterface must not be null, since its Length is read directly.
            int countOfOldParameters = oldGenericInterface.Length;

            return GetListOfNewParaNums(parameterMapper, countOfOldParameters).ToList().AsReadOnly();
        }

        /// <summary>
        /// Works in two passes over the list. The first collects the new indices claimed more than
        /// once, ignoring negative ones. The second marks every relation holding such an index as
        /// Destroyed, unless its match type is Reordered. Example: new indices [2, 2, 5, −1], where
        /// the first is Reordered. Index 2 is found twice, so the second relation becomes
        /// −1/Destroyed. The first keeps 2, and 5 and −1 are left alone.
        /// </summary>
        public static void EnsureUniqueNewParaNums(IList<NewParaNumRelation> newParaNumRelations)
        {
            IList<int> foundNewParaIndices = new List<int>();
            IList<int> foundDouplicatedNewParaIndices = new List<int>();

            foreach (NewParaNumRelation newParaNumRelation in newParaNumRelations)
            {
                int newParaIndex = newParaNumRelation.NewParaIndex;

                // Once an index is known to be duplicated, later occurrences are skipped, so each
                // duplicated index is recorded only once.
                if (newParaIndex >= 0 && !foundDouplicatedNewParaIndices.Contains(newParaIndex))
                {
                    if (!foundNewParaIndices.Contains(newParaIndex))
                    {
                        foundNewParaIndices.Add(newParaIndex);
                    }
                    else
                    {
                        foundDouplicatedNewParaIndices.Add(newParaIndex);
                    }
                }
            }

            if (foundDouplicatedNewParaIndices.Count > 0)
            {
                // each double found newParaIndices has to be invalidated. This is another representation of
                // destroyed, only the exception are reorderd but unambiguous parameters
                foreach (NewParaNumRelation newParaNumRelation in newParaNumRelations)
                {
                    // Reordered relations keep a shared index. Two Reordered relations can
                    // therefore still end up with the same NewParaIndex.
                    if (foundDouplicatedNewParaIndices.Contains(newParaNumRelation.NewParaIndex) &&
                        newParaNumRelation.MatchType != GetNewParaNumMatchType.Reordered)
                    {
                        // destroyed the parameter
                        newParaNumRelation.NewParaIndex = -1;
                        newParaNumRelation.MatchType = GetNewParaNumMatchType.Destroyed;
                    }
                }
            }
        }
        #endregion
    }
}
