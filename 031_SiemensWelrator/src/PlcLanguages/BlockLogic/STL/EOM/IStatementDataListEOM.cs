using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM
{
    /// <summary>
    /// This interface holds the list of statements of a compile unit.
    /// </summary>
    interface IStatementDataListEOM
    {
        /// <summary>
        /// Appends a new statement to the list.
        /// </summary>
        /// <returns>Returns the newly appended statement.</returns>
        IStatementDataEOM AppendNewStatement();

        /// <summary>
        /// The statements of the list.
        /// </summary>
        IList<IStatementDataEOM> Statements { get; }
    }
}
