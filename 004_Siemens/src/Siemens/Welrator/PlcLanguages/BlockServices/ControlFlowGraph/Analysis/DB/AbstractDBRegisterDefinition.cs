using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.DB
{
    /// <summary>
    /// A definition of the DB register: the statement that sets it and, where known, the data block it
    /// then holds.
    /// </summary>
    internal abstract class AbstractDBRegisterDefinition
    {
        protected AbstractDBRegisterDefinition(IAnalyzerStatement statement)
        {
            Statement = statement;
        }

        /// <summary>
        /// The statement that sets the register.
        /// </summary>
        public IAnalyzerStatement Statement { get; }

        /// <summary>
        /// The number (or name) of the data block in the register; null when it is not known.
        /// </summary>
        public string DbIdentifier { get; set; }
    }
}
