using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Automation.ObjectFrame;


namespace Siemens.Welrator.Safety.Online.FOM.Supplements
{
    /// <summary>
    /// This interface represents a supplement object which gives access to a folder core object.
    /// </summary>
    internal interface IFolderAccessor : IFSupplementObject
    {
        /// <summary>
        /// Gets the parent object of the folder.
        /// </summary>
        IFObject ParentObject { get; }

        /// <summary>
        /// Returns the folder with the name of the current folder accessor
        /// </summary>
        /// <param name="parentObject">parent object which contains a folder with the name of the current folder accessor</param>
        ICoreObject GetFolderByName(ICoreObject parentObject);
    }
}
