/*
 * Hands out one FLDInstruction per analyze target, pairing that target's instruction analyzer with
 * a new FLDOperandAnalyzer. Each pair is built on the first request for its target and kept in a
 * static field. Later calls return the same object, so all callers for one target share the same
 * instance and its analyzer tables.
 */
using System.ComponentModel;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Fld
{
    /// <summary>
    /// Helper class for IFLDInstructions
    /// </summary>
    internal static class FLDInstructionFactory
    {
        #region Public Methods
        /// <summary>
        /// Creates a specialized IFLDInstruction interface depending on the AnalyzeTarget.
        /// </summary>
        /// <param name="analyzeTarget">the target</param>
        /// <returns>IFLDInstruction</returns>
        public static IFLDInstruction Create(AnalyzeTarget analyzeTarget)
        {
            // Only Plus, Classic300 and Classic400 are mapped. Any other value, including an
            // undefined numeric enum value, throws InvalidEnumArgumentException carrying the
            // parameter name and the value as an int.
            switch (analyzeTarget)
            {
                case AnalyzeTarget.Plus:
                    return PlusFldInstruction;
                case AnalyzeTarget.Classic300:
                    return Classic300FldInstruction;
                case AnalyzeTarget.Classic400:
                    return Classic400FldInstruction;
                default:
                    throw new InvalidEnumArgumentException("analyzeTarget", (int) analyzeTarget,
                                                           typeof (AnalyzeTarget));
            }
        }
        #endregion

        #region helper properties

        /// <summary>
        /// Gets the IFldInstruction for bringing registers into correct value for Plus.
        /// </summary>
        private static IFLDInstruction PlusFldInstruction
        {
            get
            {
                // Null means not built yet; after the first call the cached instance is returned
                // unchanged.
                if (s_PlusFldInstruction == null)
                {
                    s_PlusFldInstruction = new FLDInstruction(new FLDInstructionAnalyzerPlus(), new FLDOperandAnalyzer());
                }
                return s_PlusFldInstruction;
            }
        }

        /// <summary>
        /// Gets the IFldInstruction for bringing registers into correct value for 300.
        /// </summary>
        private static IFLDInstruction Classic300FldInstruction
        {
            get
            {
                if (s_Classic300FldInstruction == null)
                {
                    // Building the 300 analyzer runs its constructor, which fills the register use
                    // and def tables.
                    s_Classic300FldInstruction = new FLDInstruction(new FLDInstructionAnalyzer300(),
                                                                    new FLDOperandAnalyzer());
                }
                return s_Classic300FldInstruction;
            }
        }

        /// <summary>
        /// Gets the IFldInstruction for bringing registers into correct value for 400.
        /// </summary>
        private static IFLDInstruction Classic400FldInstruction
        {
            get
            {
                if (s_Classic400FldInstruction == null)
                {
                    // The 400 analyzer's constructor runs the 300 constructor first and then fills
                    // the static Accu3 and Accu4 dictionaries.
                    s_Classic400FldInstruction = new FLDInstruction(new FLDInstructionAnalyzer400(),
                                                                    new FLDOperandAnalyzer());
                }
                return s_Classic400FldInstruction;
            }
        }

        #endregion

        #region Static fields

        /// <summary>
        /// Each field stays null until Create is first called with its target.
        /// </summary>
        private static IFLDInstruction s_PlusFldInstruction;
        private static IFLDInstruction s_Classic300FldInstruction;
        private static IFLDInstruction s_Classic400FldInstruction;

        #endregion
    }
}
