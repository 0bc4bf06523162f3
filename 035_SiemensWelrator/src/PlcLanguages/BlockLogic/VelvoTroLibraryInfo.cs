using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Library element information taken over from the library element info.
    /// </summary>
    [PublicUse]    
    public interface VelvoTroLibraryInfo
    {
        /// <summary>
        /// Mapped property from Siemens.Welrator.Lang.PlcLibrary.DOLExternal.VelvoTroLibElementInfo: Displayname of the traget element.
        /// </summary>
        String DisplayName { get; }

        /// <summary>
        /// Mapped property from Siemens.Welrator.Lang.PlcLibrary.DOLExternal.VelvoTroLibElementInfo: Version of the target element
        /// </summary>
        Version Version { get; }

        /// <summary>
        /// Mapped property from Siemens.Welrator.Lang.PlcLibrary.DOLExternal.VelvoTroLibElementInfo: TypeGuid of the target element
        /// </summary>
        PlcLibElementTypeId TypeGuid { get; }

        /// <summary>
        /// Mapped property from Siemens.Welrator.Lang.PlcLibrary.DOLExternal.VelvoTroLibElementInfo: VersionGuid of the target element
        /// </summary>
        PlcLibElementVersionId VersionGuid { get; }

        /// <summary>
        /// Mapped property from Siemens.Welrator.Lang.PlcLibrary.DOLExternal.VelvoTroLibElementInfo: PartName of the target element
        /// </summary>
        string PartName { get; }

        /// <summary>
        /// Mapped property from Siemens.Welrator.Lang.PlcLibrary.DOLExternal.VelvoTroLibElementInfo: RId of the target element
        /// </summary>
        RId2 RId { get; }

        /// <summary>
        /// Mapped property from Siemens.Welrator.Lang.PlcLibrary.DOLExternal.VelvoTroLibElementInfo: Partnumber of the target element
        /// </summary>
        int OriginalPartNumber { get; }

        /// <summary>
        /// Mapped property from Siemens.Welrator.Lang.PlcLibrary.DOLExternal.VelvoTroLibElementInfo: Whether the element is a FW element.
        /// </summary>
        bool IsFwElement { get; }

        /// <summary>
        /// Mapped property from Siemens.Welrator.Lang.PlcLibrary.DOLExternal.VelvoTroLibElementInfo: The instance info of the target element
        /// </summary>
        VelvoTroLibElementInstanciateInfo InstanceInfo { get; }
    }
}
