using Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.Common
{
    /// <summary>
    /// Turns type data into the string shown for a member or line.
    /// </summary>
    internal interface ITypeDataDisplayStringProvider
    {
        /// <summary>
        /// Determines the display string of the type data
        /// </summary>
        /// <param name="contextObject">the contextObject of the communicated datatype</param>
        /// <param name="insideInstanceDb">if <c>true</c>, we are inside the declaration of an instanceDB</param>
        string GetDisplay(INamespaceInfo contextObject, IMemberPrivate member, bool insideInstanceDb, bool replaceLocalConstants);

        /// <summary>
        /// Determines the display string of the type data
        /// </summary>
        /// <param name="contextObject">the contextObject of the communicated datatype</param>
        /// <param name="insideInstanceDb">if <c>true</c>, we are inside the declaration of an instanceDB</param>
        string GetDisplay(INamespaceInfo contextObject, ILine line, bool insideInstanceDb);
    }
}
