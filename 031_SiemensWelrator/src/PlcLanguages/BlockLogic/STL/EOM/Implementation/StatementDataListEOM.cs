/*
 * Keeps statement data in order. AppendNewStatement creates a statement, adds it at the end and
 * returns it for the caller to fill.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation
{
    internal class StatementDataListEOM : IStatementDataListEOM
    {
        public StatementDataListEOM()
        {
        }

        public IList<IStatementDataEOM> Statements { get; } = new List<IStatementDataEOM>();

        public IStatementDataEOM AppendNewStatement()
        {
            var statementData = new StatementDataEOM();

            this.Statements.Add(statementData);

            return statementData;
        }
    }
}
