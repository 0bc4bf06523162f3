using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Load.DAC.GroupStructure
{
    /// <summary>
    /// Provides services for querying core objects for folders and subtypes in the IEPCL system folder.
    /// </summary>
    internal class GroupStructureHelper : IGroupStructureHelper
    {
        /// <summary>
        /// This instance.
        /// </summary>
        private static IGroupStructureHelper s_Instance;

        /// <summary>
        /// Gets the sole instance of this class.
        /// </summary>
        public static IGroupStructureHelper Instance =>
            s_Instance ?? (s_Instance = new GroupStructureHelper());

        /// <summary>
        /// Prevents a default instance of the <see cref="GroupStructureHelper"/> class from being created.
        /// </summary>
        private GroupStructureHelper()
        {
        }

        /// <summary>
        ///  Retrieves an IEPCL folder between unit and <see cref="ICoreObject"/> e.g. the plc software object...
        /// </summary>
        /// <param name="controllerTarget"> The object from which SW folder should be located on. Typically, a unit.</param>
        /// <param name="iepclSystemFolderIdentifier">The iepcl folder identification in the object tree.</param>
        /// <param name="throwOnError">Indicates if exceptions should be thrown if the folder is not found default is true.</param>
        /// <returns>The found iepcl folder 'iepclSystemFolderIdentifier', otherwise null.</returns>
        public ICoreObject GetIepclFolder(ICoreObject controllerTarget, string iepclSystemFolderIdentifier,
            bool throwOnError = true) => controllerTarget.GetIepclFolder(iepclSystemFolderIdentifier, throwOnError);

        /// <summary>
        /// Returns true if the given container object is folder.
        /// </summary>
        /// <param name="coreObject"> The term of which is checked if it is a folder.</param>
        /// <returns>True if given <see cref="ICoreObject"/> is a folder, otherwise false.</returns>
        public bool IsFolder(ICoreObject coreObject) => coreObject.IsFolder();

        /// <summary>
        /// Returns the core object subtype.
        /// </summary>
        /// <param name="coreObject"> The core object..</param>
        /// <returns>The core object subtype.</returns>
        public string GetCoreSubtype(ICoreObject coreObject) => coreObject.GetCoreSubtype();
    }
}
