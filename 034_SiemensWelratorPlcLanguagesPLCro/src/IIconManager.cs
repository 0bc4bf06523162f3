using System.Drawing;
using System.Resources;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLCrossRef.Utilities;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef {
    /// <summary>
    /// interface to access to icons
    /// </summary>
    internal interface IIconManager {
        /// <summary>
        /// Icon resource manager for the Resources
        /// </summary>
        ResourceManager ResourcesResourceManager { get; }

        /// <summary>
        /// Icon resource manager for the assignments
        /// </summary>
        ResourceManager AssignmentResourceManager { get; }

        /// <summary>
        /// Icon resource manager for the program structure
        /// </summary>
        ResourceManager ProgramStructureResourceManager { get; }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        /// <param name="attributeId">The attribute id.</param>
        /// <param name="coreObject">The core object.</param>
        /// <returns>icon</returns>
        ImageResource GetIcon(string attributeId, ICoreObject coreObject);

        /// <summary>
        /// Gets the icon from ident.
        /// </summary>
        /// <param name="attributeId">The attribute id.</param>
        /// <param name="ident">The ident.</param>
        /// <returns>icon</returns>
        ImageResource GetIconFromIdent(string attributeId, IIdent ident);
    }
}
