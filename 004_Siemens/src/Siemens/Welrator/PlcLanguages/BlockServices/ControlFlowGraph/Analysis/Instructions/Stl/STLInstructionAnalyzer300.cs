/*
 * Fills, for one layer of STL instructions, per-opcode tables of the registers each opcode reads,
 * the registers it writes and, for a few opcodes, an NFL behaviour. All entries are made once in
 * the constructor through the inherited ChangeRegBehaviour and ChangeNflBehaviour, with READ or
 * WRITE choosing which table an entry goes into. The same opcode usually appears in both the use
 * and the def table with different register sets. Nothing here reads the tables back; they are
 * only populated.
 */
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Stl
{
    /// <summary>
    /// Schicht von Instruktionen für die MC7+ STL Sprache
    /// </summary>
    internal class STLInstructionAnalyzer300 : STLInstructionAnalyzerPlus
    {

        /// <summary>
        /// Constructor
        /// </summary>
        internal STLInstructionAnalyzer300()
        {
            // The three initializers touch separate tables (READ entries, WRITE entries, NFL
            // entries), so their order does not change the result, but all three must run before
            // the analyzer is queried.
            InitializeUseSet();
            InitializeDefSet();
            InitializeNFLBehaviorDict();
        }


        /// <summary>
        /// Registers read by each opcode; an Empty set records that the opcode reads no registers
        /// rather than leaving it without an entry.
        /// </summary>
        private void InitializeUseSet()
        {
            // Most arithmetic and conversion opcodes in this list share the read set ACCU1 | ACCU2
            // | OS, while their write set below is ACCU1 | A1 | A0 | OV | OS.
            ChangeRegBehaviour(AwlOperator.COD_NEGI, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS, RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.COD_ITD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS, RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.COD_NEGD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS, RegisterBehavior.READ);
            // SLW gets Empty here and in the def set, and its NFL behaviour is set to RESET below.
            ChangeRegBehaviour(AwlOperator.COD_SLW, Mc7RegisterSet.Empty, RegisterBehavior.READ);
            // TAK and TAW read and write the same set, ACCU1 | OS.
            ChangeRegBehaviour(AwlOperator.COD_TAK, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS, RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.COD_TAW, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS, RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.COD_A_N, Mc7RegisterSet.RLO, RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.COD_MOD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS, RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.COD_DTD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS, RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.COD_DTR, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS, RegisterBehavior.READ);
            // LOOP reads the status bits BR, A1, A0, OV, OS and RLO but gets no write entry in
            // InitializeDefSet, as do TOUCH and NEGR.
            ChangeRegBehaviour(AwlOperator.COD_LOOP, Mc7RegisterSet.BR | Mc7RegisterSet.A1 | Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS | Mc7RegisterSet.RLO, RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.COD_TOUCH, Mc7RegisterSet.ACCU1, RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.COD_SSI, Mc7RegisterSet.RLO, RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.COD_MCRD, Mc7RegisterSet.Empty, RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.COD_MCRDN, Mc7RegisterSet.Empty, RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.COD_NEGR, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS, RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.COD_DTB, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS, RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.COD_DTW, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS, RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.COD_ITW, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS, RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.COD_INVI, Mc7RegisterSet.ACCU1, RegisterBehavior.READ);
            // POP reads ACCU2 and writes ACCU1, so a use/def analysis sees a value flowing from
            // ACCU2 into ACCU1.
            ChangeRegBehaviour(AwlOperator.COD_POP, Mc7RegisterSet.ACCU2, RegisterBehavior.READ);
            // BTW reads both accumulators but writes only ACCU2.
            ChangeRegBehaviour(AwlOperator.COD_BTW, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2, RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.COD_ITB, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS, RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.COD_DIV, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS, RegisterBehavior.READ);
            ChangeRegBehaviour(AwlOperator.COD_TAD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.OS, RegisterBehavior.READ);
            // AUF reads nothing here yet writes OS in the def set.
            ChangeRegBehaviour(AwlOperator.COD_AUF, Mc7RegisterSet.Empty, RegisterBehavior.READ);
        }

        /// <summary>
        /// Registers written by each opcode; the entries pair with the read entries above, opcode
        /// by opcode.
        /// </summary>
        private void InitializeDefSet()
        {
            // A1, A0 and OV appear only on the write side for these opcodes, so analysis treats
            // those status bits as overwritten, not consumed.
            ChangeRegBehaviour(AwlOperator.COD_NEGI, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.A1 | Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.COD_ITD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.A1 | Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.COD_NEGD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.A1 | Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.COD_SLW, Mc7RegisterSet.Empty, RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.COD_TAK, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS, RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.COD_TAW, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.OS, RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.COD_A_N, Mc7RegisterSet.RLO, RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.COD_MOD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.A1 | Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.COD_DTD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.A1 | Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.COD_DTR, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.A1 | Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, RegisterBehavior.WRITE);
            // SSI reads RLO but writes nothing, unlike A_N, which both reads and writes RLO.
            ChangeRegBehaviour(AwlOperator.COD_SSI, Mc7RegisterSet.Empty, RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.COD_MCRD, Mc7RegisterSet.Empty, RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.COD_MCRDN, Mc7RegisterSet.Empty, RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.COD_DTB, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.A1 | Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.COD_DTW, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.A1 | Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.COD_ITW, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.A1 | Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.COD_INVI, Mc7RegisterSet.ACCU1, RegisterBehavior.WRITE);
            // POP writes only ACCU1 and BTW only ACCU2, the reverse of their read sets.
            ChangeRegBehaviour(AwlOperator.COD_POP, Mc7RegisterSet.ACCU1, RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.COD_BTW, Mc7RegisterSet.ACCU2, RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.COD_ITB, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.A1 | Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.COD_DIV, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.A1 | Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, RegisterBehavior.WRITE);
            ChangeRegBehaviour(AwlOperator.COD_TAD, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.A1 | Mc7RegisterSet.A0 | Mc7RegisterSet.OV | Mc7RegisterSet.OS, RegisterBehavior.WRITE);
            // AUF is the only opcode in this table whose sole written register is OS.
            ChangeRegBehaviour(AwlOperator.COD_AUF, Mc7RegisterSet.OS, RegisterBehavior.WRITE);
        }

        /// <summary>
        /// Only four opcodes get an NFL entry here.
        /// </summary>
        private void InitializeNFLBehaviorDict()
        {
            // SLW and SSI are both given RESET.
            ChangeNflBehaviour(AwlOperator.COD_SLW, NFLBehavior.RESET);
            ChangeNflBehaviour(AwlOperator.COD_SSI, NFLBehavior.RESET);
            // MCRD and MCRDN are given IGNORE, and both also have Empty read and write sets.
            ChangeNflBehaviour(AwlOperator.COD_MCRD, NFLBehavior.IGNORE);
            ChangeNflBehaviour(AwlOperator.COD_MCRDN, NFLBehavior.IGNORE);
        }
    }
}
