using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Represents the folder containing the tag tables.
    /// </summary>
    public interface ITagtableFolder : IFolder
    {
        /// <summary>
        /// AllUserConstants combines the constants from every table in the folder.
        /// </summary>
        IEnumerable<ITagtable> TagTables { get; }

        IEnumerable<IUserConstant> AllUserConstants { get; }
    }
}
