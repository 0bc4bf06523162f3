/*
 * Works out, for each STL statement, which registers it reads and which it writes, adding the
 * ACCU3 and ACCU4 accumulators to the register sets produced by STLInstructionAnalyzer300. The
 * constructor first adjusts the inherited per-operator register tables through ChangeRegBehaviour
 * and ChangeNflBehaviour. It then fills two local dictionaries that map operators to an ACCU3 or
 * ACCU4 behavior. GetRegUse and GetRegDef take the base result and OR in ACCU3 and ACCU4 when
 * STLInstructionAnalyzerPlus.AccuUse or AccuDef reports a hit in the matching dictionary. Every
 * table is filled during construction, so a finished instance is ready for lookups.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Stl
{
    /// <summary>
    /// Extends the 300 analyzer by changing some inherited operator entries and adding two extra
    /// accumulator registers on top of the base answers.
    /// </summary>
    internal class STLInstructionAnalyzer400 : STLInstructionAnalyzer300
    {
        /// <summary>
        /// ACCU3 behavior per operator; it holds the same 17 operators as m_Accu4BehaviorDict, and
        /// every one of them is set to READ_WRITE.
        /// </summary>
        private readonly Dictionary<AwlOperator, STLInstructionAnalyzerPlus.RegisterBehavior> m_Accu3BehaviorDict =
            new Dictionary<AwlOperator, STLInstructionAnalyzerPlus.RegisterBehavior>();

        /// <summary>
        /// ACCU4 behavior per operator; ENT and PUSH are set to WRITE and the other 15 operators to
        /// READ, so for those 15 ACCU4 is only read.
        /// </summary>
        private readonly Dictionary<AwlOperator, STLInstructionAnalyzerPlus.RegisterBehavior> m_Accu4BehaviorDict =
            new Dictionary<AwlOperator, STLInstructionAnalyzerPlus.RegisterBehavior>();

        /// <summary>
        /// C# runs the base constructor before this body, so whatever the base class sets up
        /// already exists when these calls adjust entries and fill the dictionaries.
        /// </summary>
        internal STLInstructionAnalyzer400()
        {
            InitializeUseSet();
            InitializeDefSet();
            InitializeNFLBehaviorDict();
            // The accumulator dictionaries have to be filled before any GetRegUse or GetRegDef
            // call, because both look up their entries.
            InitializeAccu3BehaviorDict();
            InitializeAccu4BehaviorDict();
        }

        /// <summary>
        /// Combines three sets with bitwise OR, so a register counts as used if any one source
        /// reports it; an Empty result from either accumulator lookup adds nothing. For ADD_I, the
        /// ACCU3 lookup finds READ_WRITE and the ACCU4 lookup finds READ, and each register is
        /// added only when AccuUse returns true for that entry.
        /// </summary>
        public override Mc7RegisterSet GetRegUse(IAwlStatement awlStatement)
        {
            return base.GetRegUse(awlStatement) | GetUseAccu3(awlStatement) | GetUseAccu4(awlStatement);
        }

        /// <summary>
        /// Builds the written-register set the same way as GetRegUse, but with AccuDef in place of
        /// AccuUse, and ORs the results onto the base definition set.
        /// </summary>
        public override Mc7RegisterSet GetRegDef(IAwlStatement awlStatement)
        {
            return base.GetRegDef(awlStatement) | GetDefAccu3(awlStatement) | GetDefAccu4(awlStatement);
        }

        /// <summary>
        /// Maps the yes/no answer from AccuUse for the ACCU3 dictionary to a one-register set, so
        /// the result can be ORed into a Mc7RegisterSet.
        /// </summary>
        private Mc7RegisterSet GetUseAccu3(IAwlStatement awlStatement)
        {
            return STLInstructionAnalyzerPlus.AccuUse(awlStatement, m_Accu3BehaviorDict)
                ? Mc7RegisterSet.ACCU3
                : Mc7RegisterSet.Empty;
        }

        /// <summary>
        /// Same shape as GetUseAccu3, but it checks the ACCU4 dictionary and returns ACCU4.
        /// </summary>
        private Mc7RegisterSet GetUseAccu4(IAwlStatement awlStatement)
        {
            return STLInstructionAnalyzerPlus.AccuUse(awlStatement, m_Accu4BehaviorDict)
                ? Mc7RegisterSet.ACCU4
                : Mc7RegisterSet.Empty;
        }

        /// <summary>
        /// Maps the AccuDef answer for the ACCU3 dictionary to ACCU3 or Empty.
        /// </summary>
        private Mc7RegisterSet GetDefAccu3(IAwlStatement awlStatement)
        {
            return STLInstructionAnalyzerPlus.AccuDef(awlStatement, m_Accu3BehaviorDict)
                ? Mc7RegisterSet.ACCU3
                : Mc7RegisterSet.Empty;

        }

        /// <summary>
        /// Maps the AccuDef answer for the ACCU4 dictionary to ACCU4 or Empty.
        /// </summary>
        private Mc7RegisterSet GetDefAccu4(IAwlStatement awlStatement)
        {
            return STLInstructionAnalyzerPlus.AccuDef(awlStatement, m_Accu4BehaviorDict)
                ? Mc7RegisterSet.ACCU4
                : Mc7RegisterSet.Empty;
        }


        /// <summary>
        /// Sets the READ register set for each listed operator. The integer, double-integer and
        /// real arithmetic operators all read ACCU1, ACCU2 and OS, while the stack operators here
        /// read at most ACCU2.
        /// </summary>
        private void InitializeUseSet()
        {
            ChangeRegBehaviour(AwlOperator.ADD_DI, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS,
                STLInstructionAnalyzerPlus.RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.ADD_I, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS,
                STLInstructionAnalyzerPlus.RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.ADD_R, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS,
                STLInstructionAnalyzerPlus.RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.DIV_DI, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS,
                STLInstructionAnalyzerPlus.RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.DIV_I, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS,
                STLInstructionAnalyzerPlus.RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.DIV_R, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS,
                STLInstructionAnalyzerPlus.RegisterBehavior.READ);
            // ENT reads only ACCU2 among the inherited registers; its ACCU3 and ACCU4 effects come
            // from the local dictionaries.
            ChangeRegBehaviour(AwlOperator.ENT, Mc7RegisterSet.ACCU2,
                STLInstructionAnalyzerPlus.RegisterBehavior.READ);
            // LEAVE is given an Empty READ set, so none of the inherited registers count as read
            // by it.
            ChangeRegBehaviour(AwlOperator.LEAVE, Mc7RegisterSet.Empty,
                STLInstructionAnalyzerPlus.RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.MOD_DI, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS,
                STLInstructionAnalyzerPlus.RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.MUL_DI, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS,
                STLInstructionAnalyzerPlus.RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.MUL_I, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS,
                STLInstructionAnalyzerPlus.RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.MUL_R, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS,
                STLInstructionAnalyzerPlus.RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.POP, Mc7RegisterSet.ACCU2,
                STLInstructionAnalyzerPlus.RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.SUB_DI, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS,
                STLInstructionAnalyzerPlus.RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.SUB_I, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS,
                STLInstructionAnalyzerPlus.RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.SUB_R, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS,
                STLInstructionAnalyzerPlus.RegisterBehavior.READ);
        }

        /// <summary>
        /// Sets the WRITE register set for each listed operator. Every arithmetic operator here
        /// writes ACCU1, ACCU2, the A1 and A0 bits, OV and OS. OS also appears in their READ sets,
        /// so it counts as both read and written.
        /// </summary>
        private void InitializeDefSet()
        {
            ChangeRegBehaviour(AwlOperator.ADD_DI, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.A1 | 
                Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, STLInstructionAnalyzerPlus.RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.ADD_I, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.A1 | 
                Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, STLInstructionAnalyzerPlus.RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.ADD_R, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.A1 | 
                Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, STLInstructionAnalyzerPlus.RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.DIV_DI, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.A1 | 
                Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, STLInstructionAnalyzerPlus.RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.DIV_I, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.A1 | 
                Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, STLInstructionAnalyzerPlus.RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.DIV_R, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.A1 | 
                Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, STLInstructionAnalyzerPlus.RegisterBehavior.WRITE);
            // ENT writes none of the inherited registers; its only write recorded in this file is
            // ACCU4, through m_Accu4BehaviorDict.
            ChangeRegBehaviour(AwlOperator.ENT, Mc7RegisterSet.Empty,
                STLInstructionAnalyzerPlus.RegisterBehavior.WRITE);
            // LEAVE writes ACCU2, the mirror of ENT, which reads ACCU2.
            ChangeRegBehaviour(AwlOperator.LEAVE, Mc7RegisterSet.ACCU2,
                STLInstructionAnalyzerPlus.RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.MOD_DI, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.A1 | 
                Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, STLInstructionAnalyzerPlus.RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.MUL_DI, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.A1 | 
                Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, STLInstructionAnalyzerPlus.RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.MUL_I, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.A1 | 
                Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, STLInstructionAnalyzerPlus.RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.MUL_R, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.A1 | 
                Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, STLInstructionAnalyzerPlus.RegisterBehavior.WRITE);
            // POP writes ACCU1 and ACCU2, while InitializeUseSet records it reading only ACCU2.
            ChangeRegBehaviour(AwlOperator.POP, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2,
                STLInstructionAnalyzerPlus.RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.SUB_DI, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.A1 | 
                Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, STLInstructionAnalyzerPlus.RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.SUB_I, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.A1 | 
                Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, STLInstructionAnalyzerPlus.RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.SUB_R, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.A1 | 
                Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, STLInstructionAnalyzerPlus.RegisterBehavior.WRITE);
        }


        /// <summary>
        /// Gives ENT and LEAVE the IGNORE NFL behavior, the same value for both operators.
        /// </summary>
        private void InitializeNFLBehaviorDict()
        {
            ChangeNflBehaviour(AwlOperator.ENT, NFLBehavior.IGNORE);
            ChangeNflBehaviour(AwlOperator.LEAVE, NFLBehavior.IGNORE);
        }

        /// <summary>
        /// Assigning through the indexer replaces any earlier entry for the same operator, so a
        /// repeated line would overwrite the value instead of throwing.
        /// </summary>
        private void InitializeAccu3BehaviorDict()
        {
            m_Accu3BehaviorDict[AwlOperator.ADD_DI] = STLInstructionAnalyzerPlus.RegisterBehavior.READ_WRITE;
            m_Accu3BehaviorDict[AwlOperator.ADD_I] = STLInstructionAnalyzerPlus.RegisterBehavior.READ_WRITE;
            m_Accu3BehaviorDict[AwlOperator.DIV_DI] = STLInstructionAnalyzerPlus.RegisterBehavior.READ_WRITE;
            m_Accu3BehaviorDict[AwlOperator.DIV_I] = STLInstructionAnalyzerPlus.RegisterBehavior.READ_WRITE;
            m_Accu3BehaviorDict[AwlOperator.ENT] = STLInstructionAnalyzerPlus.RegisterBehavior.READ_WRITE;
            m_Accu3BehaviorDict[AwlOperator.MOD_DI] = STLInstructionAnalyzerPlus.RegisterBehavior.READ_WRITE;
            m_Accu3BehaviorDict[AwlOperator.MUL_DI] = STLInstructionAnalyzerPlus.RegisterBehavior.READ_WRITE;
            m_Accu3BehaviorDict[AwlOperator.MUL_I] = STLInstructionAnalyzerPlus.RegisterBehavior.READ_WRITE;
            m_Accu3BehaviorDict[AwlOperator.POP] = STLInstructionAnalyzerPlus.RegisterBehavior.READ_WRITE;
            m_Accu3BehaviorDict[AwlOperator.SUB_DI] = STLInstructionAnalyzerPlus.RegisterBehavior.READ_WRITE;
            m_Accu3BehaviorDict[AwlOperator.SUB_I] = STLInstructionAnalyzerPlus.RegisterBehavior.READ_WRITE;
            m_Accu3BehaviorDict[AwlOperator.ADD_R] = STLInstructionAnalyzerPlus.RegisterBehavior.READ_WRITE;
            m_Accu3BehaviorDict[AwlOperator.DIV_R] = STLInstructionAnalyzerPlus.RegisterBehavior.READ_WRITE;
            m_Accu3BehaviorDict[AwlOperator.MUL_R] = STLInstructionAnalyzerPlus.RegisterBehavior.READ_WRITE;
            m_Accu3BehaviorDict[AwlOperator.SUB_R] = STLInstructionAnalyzerPlus.RegisterBehavior.READ_WRITE;
            m_Accu3BehaviorDict[AwlOperator.LEAVE] = STLInstructionAnalyzerPlus.RegisterBehavior.READ_WRITE;
            // PUSH has entries in both accumulator dictionaries, although neither InitializeUseSet
            // nor InitializeDefSet changes its inherited register sets.
            m_Accu3BehaviorDict[AwlOperator.PUSH] = STLInstructionAnalyzerPlus.RegisterBehavior.READ_WRITE;
        }

        /// <summary>
        /// ACCU4 entries cover the same operators as the ACCU3 dictionary. With READ, GetRegDef
        /// adds ACCU4 only if AccuDef counts READ as a definition.
        /// </summary>
        private void InitializeAccu4BehaviorDict()
        {
            m_Accu4BehaviorDict[AwlOperator.ADD_DI] = STLInstructionAnalyzerPlus.RegisterBehavior.READ;
            m_Accu4BehaviorDict[AwlOperator.ADD_I] = STLInstructionAnalyzerPlus.RegisterBehavior.READ;
            m_Accu4BehaviorDict[AwlOperator.DIV_DI] = STLInstructionAnalyzerPlus.RegisterBehavior.READ;
            m_Accu4BehaviorDict[AwlOperator.DIV_I] = STLInstructionAnalyzerPlus.RegisterBehavior.READ;
            // ENT is WRITE for ACCU4 and READ_WRITE for ACCU3. It reads ACCU2 but writes none of
            // the inherited registers.
            m_Accu4BehaviorDict[AwlOperator.ENT] = STLInstructionAnalyzerPlus.RegisterBehavior.WRITE;
            m_Accu4BehaviorDict[AwlOperator.MOD_DI] = STLInstructionAnalyzerPlus.RegisterBehavior.READ;
            m_Accu4BehaviorDict[AwlOperator.MUL_DI] = STLInstructionAnalyzerPlus.RegisterBehavior.READ;
            m_Accu4BehaviorDict[AwlOperator.MUL_I] = STLInstructionAnalyzerPlus.RegisterBehavior.READ;
            m_Accu4BehaviorDict[AwlOperator.POP] = STLInstructionAnalyzerPlus.RegisterBehavior.READ;
            m_Accu4BehaviorDict[AwlOperator.SUB_DI] = STLInstructionAnalyzerPlus.RegisterBehavior.READ;
            m_Accu4BehaviorDict[AwlOperator.SUB_I] = STLInstructionAnalyzerPlus.RegisterBehavior.READ;
            m_Accu4BehaviorDict[AwlOperator.ADD_R] = STLInstructionAnalyzerPlus.RegisterBehavior.READ;
            m_Accu4BehaviorDict[AwlOperator.DIV_R] = STLInstructionAnalyzerPlus.RegisterBehavior.READ;
            m_Accu4BehaviorDict[AwlOperator.MUL_R] = STLInstructionAnalyzerPlus.RegisterBehavior.READ;
            m_Accu4BehaviorDict[AwlOperator.SUB_R] = STLInstructionAnalyzerPlus.RegisterBehavior.READ; 
            m_Accu4BehaviorDict[AwlOperator.LEAVE] = STLInstructionAnalyzerPlus.RegisterBehavior.READ;
            // PUSH is WRITE for ACCU4, the same entry as ENT, while LEAVE and POP are READ.
            m_Accu4BehaviorDict[AwlOperator.PUSH] = STLInstructionAnalyzerPlus.RegisterBehavior.WRITE;
        }
    }
}
