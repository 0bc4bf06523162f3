using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Interfaces;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.StatementLevelInfo.Collectors
{
    /// <summary>
    /// Level Info Data Collector - this class mainly stores the statement level information for each statement
    /// to help identify additional JIBE related functionality.
    /// </summary>
    internal class LevelInfoDataCollector : ILevelInfoDataCollector
    {
        #region Data

        private readonly IDictionary<int, ICompileUnit> m_refIdToCompileUnit;
        private readonly IDictionary<int, IDictionary<int, UniqueStatementId>> m_netIdToStatementsByUid;
        private readonly IDictionary<UniqueStatementId, IList<UniqueStatementId>> m_LabelToJumps;
        private readonly IDictionary<UniqueStatementId, UniqueStatementId> m_JumpToLabel;
        private readonly IDictionary<UniqueStatementId, bool> m_nflToLabels;

        /// <summary>
        /// Constructor
        /// </summary>
        public LevelInfoDataCollector()
        {
            m_refIdToCompileUnit = new Dictionary<int, ICompileUnit>();
            m_netIdToStatementsByUid = new Dictionary<int, IDictionary<int, UniqueStatementId>>();
            m_LabelToJumps = new Dictionary<UniqueStatementId, IList<UniqueStatementId>>();
            m_JumpToLabel = new Dictionary<UniqueStatementId, UniqueStatementId>();
            m_nflToLabels = new Dictionary<UniqueStatementId, bool>();
        }
        #endregion Data

        #region Management
        /// <summary>
        /// Store the compile unit identified by its refId;
        /// </summary>
        public void AddCompileUnit(ICompileUnit compileUnit)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException(nameof(compileUnit));
            }

            // A unit with the same RefID replaces the one stored before.
            m_refIdToCompileUnit[compileUnit.RefID] = compileUnit;
        }

        /// <summary>
        /// Searches for the compile unit via its refId key.
        /// </summary>
        /// <param name="refId">The randomnly chosen reference id of the compile unit.</param>
        /// <returns>The compile unit or null.</returns>
        public ICompileUnit GetCompileUnitByRefId(int refId)
        {
            m_refIdToCompileUnit.TryGetValue(refId, out ICompileUnit compileUnit);
            return compileUnit;
        }

        /// <summary>
        /// Stores a predictable compile unit specific set of statements. Currently it maps <c>int netId->uid</c>
        /// </summary>
        /// <param name="refId">The reference ID of the compile unit.</param>
        /// <param name="statementsByUid">The statements by unique identifier.</param>
        public void AddStatementsToRefId(int refId, IDictionary<int, UniqueStatementId> statementsByUid)
        {
            if (statementsByUid == null)
            {
                throw new ArgumentNullException(nameof(statementsByUid));
            }

            // The key is the compile unit's refId, yet GetStatementByID looks it up with a network
            // id, so both ids must agree for lookups to succeed.
            m_netIdToStatementsByUid[refId] = statementsByUid;
        }

        /// <summary>
        /// Retrieves a certain UniqueStatementId with already full information from the cached compile unit.
        /// </summary>
        /// <param name="netId">The network ID.</param>
        /// <param name="statementUId">The statement unique identifier.</param>
        /// <returns>Null or valid UniqueStatementId with valid labels and statement information (even with jump destinations).</returns>
        public UniqueStatementId GetStatementByID(int netId, int statementUId)
        {
            var getNetSpecificStatements = m_netIdToStatementsByUid.TryGetValue(netId, out IDictionary<int, UniqueStatementId> netSpecificStatements);

            if (!getNetSpecificStatements)
            {
                // Returns a default id instead of null when the network is unknown. Callers test
                // its Statement for null.
                return new UniqueStatementId();
            }

            // An unknown uid also leaves the default value.
            netSpecificStatements.TryGetValue(statementUId, out UniqueStatementId statement);

            return statement;
        }

        public void AddNFLStateAtLabel(UniqueStatementId labelStatement, bool nflState)
        {
            m_nflToLabels[labelStatement] = nflState;
        }

        public bool GetNFLStateAtLabel(UniqueStatementId labelStatement)
        {
            // A label with no stored state reads as false.
            m_nflToLabels.TryGetValue(labelStatement, out bool nflState);
            return nflState;
        }

        /// <summary>
        /// Stores the xref label to jump information.
        /// </summary>
        /// <param name="labelStatement">The label statement.</param>
        public void StoreXRefJumpsToLabel(UniqueStatementId labelStatement)
        {
            var labelStatementOrigin = labelStatement.Statement;

            if (labelStatementOrigin?.Label?.Operand == null)
            {
                return;
            }

            // A label operand that is not an IIdentXRefInfo makes the cast throw
            // InvalidCastException.
            var identRef = (IIdentXRefInfo)labelStatementOrigin.Label.Operand;

            foreach (CrossRefLocation xref in identRef.Locations)
            {
                if (xref.AccessKind == CrossRefAccessKind.AccessLabelJmpDestination)
                {
                    UniqueStatementId jumpStatement = GetStatementByID(xref.NetId, xref.UId);

                    // References that cannot be resolved are skipped. Calling this twice for the
                    // same label adds its jumps twice.
                    if (jumpStatement.Statement != null)
                    {
                        AddJumpToLabel(labelStatement, jumpStatement);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the xref jump to label information.
        /// </summary>
        /// <param name="jumpStatement">The jump statement.</param>
        public void StoreXRefLabelToJump(UniqueStatementId jumpStatement)
        {
            var jumpStatementOrigin = jumpStatement.Statement;

            if (jumpStatementOrigin?.Operands == null)
            {
                return;
            }
            // An empty operand list throws here, since only null is checked.
            var operandFirst = jumpStatementOrigin.Operands[0];
            if (operandFirst?.Operand == null)
            {
                return;
            }
            var identRef = (IIdentXRefInfo)operandFirst.Operand;

            foreach (CrossRefLocation xref in identRef.Locations)
            {
                if (xref.AccessKind == CrossRefAccessKind.AccessLabelSymbol)
                {
                    UniqueStatementId labelStatement = GetStatementByID(xref.NetId, xref.UId);

                    if (labelStatement.Statement != null)
                    {
                        // When several label locations resolve, the last one wins.
                        AddLabelToJump(jumpStatement, labelStatement);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the jumps to a certain label by using the label as a key
        /// </summary>
        /// <param name="labelStatement">The label statement.</param>
        /// <returns></returns>
        public IList<UniqueStatementId> GetJumpsToLabel(UniqueStatementId labelStatement)
        {
            m_LabelToJumps.TryGetValue(labelStatement, out IList<UniqueStatementId> jumpsList);

            if (jumpsList == null)
            {
                // A fresh empty list is returned but not stored, so changes made to it are lost
                // and HasLabelSeen stays false.
                jumpsList = new List<UniqueStatementId>();
            }

            return jumpsList;
        }

        /// <summary>
        /// Informs about the existence of any jump for the target label.
        /// </summary>
        /// <param name="labelStatement">The label statement.</param>
        /// <returns></returns>
        public bool AreJumpsToLabelExisting(UniqueStatementId labelStatement)
        {
            var jumpsList = GetJumpsToLabel(labelStatement);

            // GetJumpsToLabel never returns null, so only the count decides the result.
            if (jumpsList == null)
            {
                return false;
            }
            return jumpsList.Count > 0;
        }

        public UniqueStatementId GetLastJumpToLabel(UniqueStatementId labelStatement)
        {
            var jumpsList = GetJumpsToLabel(labelStatement);

            if (jumpsList.Count == 0)
            {
                return new UniqueStatementId();
            }

            // Jumps are kept in cross-reference order, so "last" means the last one recorded for
            // the label.
            return jumpsList[jumpsList.Count - 1];
        }

        /// <summary>
        /// Gets the label to a certain jump by using the jump statement as a key
        /// </summary>
        /// <param name="jumpStatement">The jump statement.</param>
        /// <returns></returns>
        public UniqueStatementId GetLabelToJump(UniqueStatementId jumpStatement)
        {
            m_JumpToLabel.TryGetValue(jumpStatement, out UniqueStatementId statement);
            // An unknown jump gives the default id.
            return statement;
        }

        public void RemoveJumpFromLabel(UniqueStatementId jumpStatement)
        {
            m_JumpToLabel.Remove(jumpStatement);
        }

        /// <summary>
        /// Gets the collected jumps and labels.
        /// </summary>
        /// <returns></returns>
        public IDictionary<UniqueStatementId, UniqueStatementId> GetJumpsAndLabels()
        {
            // This is the live map, so callers that change it change this collector.
            return m_JumpToLabel;
        }

        public bool HasLabelSeen(UniqueStatementId labelStatement)
        {
            return m_LabelToJumps.ContainsKey(labelStatement);
        }

        /// <summary>
        /// Adds a found jump target to a certain label. 
        /// </summary>
        /// <param name="labelStatement">The statement that represents the label holding the jump target.</param>
        /// <param name="jumpStatement">The statement that represents the jump statement.</param>
        private void AddJumpToLabel(UniqueStatementId labelStatement, UniqueStatementId jumpStatement)
        {
            m_LabelToJumps.TryGetValue(labelStatement, out IList<UniqueStatementId> jumpsToLabel);

            if (jumpsToLabel == null)
            {
                jumpsToLabel = new List<UniqueStatementId>();
            }

            jumpsToLabel.Add(jumpStatement);
            // Writing the list back is needed only when it is new. An existing list was already
            // changed in place.
            m_LabelToJumps[labelStatement] = jumpsToLabel;
        }

        /// <summary>
        /// Adds a found jump statement to a certain label. 
        /// </summary>
        /// <param name="jumpStatement">The statement that represents the jump statement.</param>
        /// <param name="labelStatement">The statement that represents the label holding the jump target.</param>
        private void AddLabelToJump(UniqueStatementId jumpStatement, UniqueStatementId labelStatement)
        {
            m_JumpToLabel[jumpStatement] = labelStatement;
        }
        #endregion Management
    }
}
