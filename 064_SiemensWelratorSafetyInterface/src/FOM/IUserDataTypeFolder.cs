using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Represents the folder containing the user data types.
    /// </summary>
    public interface IUserDataTypeFolder : IFolder
    {
        /// <summary>
        /// Udts lists only the top level; UdtsDeep also includes subfolders.
        /// </summary>
        IEnumerable<IUdt> Udts { get; }

        IEnumerable<IUdt> UdtsDeep { get; }

        /// <summary>
        /// Lists the contained objects as IFObject.
        /// </summary>
        IEnumerable<IFObject> FObjects { get; }
    }
}
