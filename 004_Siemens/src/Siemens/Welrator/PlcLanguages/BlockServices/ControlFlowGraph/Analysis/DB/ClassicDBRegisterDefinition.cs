using System.Diagnostics;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer.ReachingDefinitions;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.DB
{
    /// <summary>
    /// A definition of the DB (or DI) register of a classic PLC: how the statement sets it (open, change,
    /// fully qualified access, instance data block) and which data block it then holds.
    /// </summary>
    [DebuggerDisplay("{Statement.DisplayString}: {DefinitionType} \"{DbIdentifier}\"")]
    internal class ClassicDBRegisterDefinition : AbstractDBRegisterDefinition,
                                                 IDefinition
    {
        public ClassicDBRegisterDefinition(IAnalyzerStatement statement)
            : base(statement)
        {
        }

        /// <summary>
        /// How the statement sets the register.
        /// </summary>
        public DefinitionTypes DefinitionType { get; set; }

        /// <summary>
        /// Two classic definitions are semantically equal when they set the register the same way to the
        /// same data block.
        /// </summary>
        public bool IsSematicEqual(IDefinition other)
        {
            if (other == this)
            {
                return true;
            }

            return other is ClassicDBRegisterDefinition classic
                && classic.DefinitionType == DefinitionType
                && string.Equals(classic.DbIdentifier, DbIdentifier);
        }

        public bool IsStatementOfDefinition(IAnalyzerStatement statement)
        {
            return statement.Uid == Statement.Uid &&
                statement.CompileUnitId == Statement.CompileUnitId;
        }

        /// <summary>
        /// How a statement sets the register; the Fld members are the ones set by FBD/LAD networks.
        /// </summary>
        public enum DefinitionTypes
        {
            OpenDb,
            OpenDbFld,
            ChangeDb,
            FullQualifiedAccess,
            FullQualifiedAccessFld,
            SingleInstanceDb,
            SingleInstanceDbFld,
            SingleInstanceBlockDb,
            MultiInstanceDi,
            MultiInstanceDiFld,
        }
    }
}
