/*
 * Gives the 400 target the same register tables and nfl rules as the 300 analyzer it extends,
 * since its own use and def initializers add nothing. Its constructor runs after the 300
 * constructor and then records READ_WRITE for five compare gate types in two static dictionaries,
 * one for Accu3 and one for Accu4.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Fld
{
    internal class FLDInstructionAnalyzer400 : FLDInstructionAnalyzer300
    {
        #region Constructor
        
        internal FLDInstructionAnalyzer400()
        {
            // These resolve to this class's empty private methods; the 300 versions have already
            // run in the base constructor.
            InitializeUseReg();
            InitializeDefReg();
            // Assigning through the indexer replaces existing keys, so building a second instance
            // rewrites the same values instead of throwing on duplicates.
            InitializeAccu3BehaviorDict();
            InitializeAccu4BehaviorDict();
        }

        #endregion

        #region private Methods

        private void InitializeUseReg()
        {
        }

        private void InitializeDefReg()
        {
        }

        /// <summary>
        /// Initialize dictionary for Accu3
        /// </summary>
        private void InitializeAccu3BehaviorDict()
        {
            s_Accu3BehaviorDict[GateTypeInternal.FldCmpEqualVarOrConst] = RegisterBehavior.READ_WRITE;
            s_Accu3BehaviorDict[GateTypeInternal.FldCmpUnequalVarOrConst] = RegisterBehavior.READ_WRITE;
            s_Accu3BehaviorDict[GateTypeInternal.FldCmpGreaterEqVarOrConst] = RegisterBehavior.READ_WRITE;
            s_Accu3BehaviorDict[GateTypeInternal.FldCmpGreaterVarOrConst] = RegisterBehavior.READ_WRITE;
            s_Accu3BehaviorDict[GateTypeInternal.FldCmpLessVarOrConst] = RegisterBehavior.READ_WRITE;
        }

        /// <summary>
        /// Initialize dictionary for Accu4
        /// </summary>
        private void InitializeAccu4BehaviorDict()
        {
            s_Accu4BehaviorDict[GateTypeInternal.FldCmpEqualVarOrConst] = RegisterBehavior.READ_WRITE;
            s_Accu4BehaviorDict[GateTypeInternal.FldCmpUnequalVarOrConst] = RegisterBehavior.READ_WRITE;
            s_Accu4BehaviorDict[GateTypeInternal.FldCmpGreaterEqVarOrConst] = RegisterBehavior.READ_WRITE;
            s_Accu4BehaviorDict[GateTypeInternal.FldCmpGreaterVarOrConst] = RegisterBehavior.READ_WRITE;
            s_Accu4BehaviorDict[GateTypeInternal.FldCmpLessVarOrConst] = RegisterBehavior.READ_WRITE;
        }

        #endregion 

        #region static fields

        /// <summary>
        /// Static, so shared by every instance; both stay empty until the first instance is
        /// constructed.
        /// </summary>
        private static readonly Dictionary<GateTypeInternal, RegisterBehavior> s_Accu3BehaviorDict = new Dictionary<GateTypeInternal, RegisterBehavior>();
        private static readonly Dictionary<GateTypeInternal, RegisterBehavior> s_Accu4BehaviorDict = new Dictionary<GateTypeInternal, RegisterBehavior>();

        #endregion
    }
}
