using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Represents a tag table.
    /// </summary>
    public interface ITagtable : IFObject, IHasUnspecificCpu
    {
        /// <summary>
        /// Tag tables hold user constants as well as tags.
        /// </summary>
        IEnumerable<IUserConstant> UserConstants { get; }

        IEnumerable<ITag> Tags { get; }
    }
}
