using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Notification
{
    /// <summary>
    /// Every registration method returns the subscription itself, so several kinds can be chained
    /// on one subscription.
    /// </summary>
    public interface IIecplObjectSubscription : ISubscription<IIecplObjectChanges, IIecplObjectChange, IIECPLObject, IIecplNotification>
    {
        #region registration
        /// <summary>
        /// Notification about creation of new <see cref="IIECPLObject"/>
        /// </summary>
        IIecplObjectSubscription NotifyCreation();

        /// <summary>
        /// Notification about deletion of <see cref="IIECPLObject"/>
        /// </summary>
        IIecplObjectSubscription NotifyDeletion();

        /// <summary>
        /// Notification about creation of new T-Objects
        /// </summary>
        IIecplObjectSubscription NotifyTrefCreation();

        /// <summary>
        /// Notification about deletion of T-Objects
        /// </summary>
        IIecplObjectSubscription NotifyTrefDeletion();

        /// <summary>
        /// Notification about changes of attributes
        /// </summary>
        IIecplObjectSubscription NotifyAttribute(IecplObjectAttributes attribute);
        #endregion
    }

    /// <summary>
    /// None is 0 and is the default value, so an uninitialized attribute selects no real attribute.
    /// </summary>
    public enum IecplObjectAttributes
    {
        /// <summary>
        /// Keep new members at the end, because inserting them shifts the implicit numeric values
        /// of the later members.
        /// </summary>
        None,

        /// <summary>
        /// Changes title of <see cref="IIECPLObject"/>
        /// </summary>
        Title,

        /// <summary>
        /// Changes name of <see cref="IIECPLObject"/>
        /// </summary>
        Name,

        /// <summary>
        /// New protection state for <see cref="IIECPLObject"/>
        /// </summary>
        Protection,

        /// <summary>
        /// New comment for <see cref="IIECPLObject"/>
        /// </summary>
        Comment,

        /// <summary>
        /// New language for <see cref="IIECPLObject"/>  
        /// </summary>
        Language,

        /// <summary>
        /// New absolute address for <see cref="IIECPLObject"/> 
        /// </summary>
        Address,

        /// <summary>
        /// New per-block configurable fields which are active during creation/migration of CodeBlocks
        /// </summary>
        CompileArtifacts,

        /// <summary>
        /// New creationId for <see cref="IIECPLObject"/>
        /// </summary>
        CreationId,

        /// <summary>
        /// New OnlySymbolicAccess setting for <see cref="IIECPLObject"/>
        /// </summary>
        OnlySymbolicAccess,

        /// <summary>
        /// Set to <see langref="true"/> if the interface has been modified and needs saving.
        /// </summary>
        InterfaceModified,

        /// <summary>
        /// Set to <see langref="true"/> if the interface code has been modified.
        /// </summary>
        StructureModified,

        /// <summary>
        /// Set to <see langref="true"/> if the block code of the object has been modified.
        /// </summary>
        CodeModified,
        /// <summary>
        /// Set to <see langref="true"/> if a modification occured that is relevant during the download.
        /// </summary>
        LoadRelevantModified,

        /// <summary>
        /// Which means F-Block.
        /// </summary>
        IsFailSafe,

        /// <summary>
        /// F attribute set, regardless of NoF or ProfiSafe restriction.
        /// </summary>
        HasFailsafeIntent,

        /// <summary>
        /// Get or set whether data blocks has Expando information
        /// </summary>
        AnyExpandoInformationData,

        /// <summary>
        /// Data Offset marked as valid
        /// </summary>
        MakeDataOffsetsValid,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ExpandoInformationData = 18,
        HasFailSafeIntent = HasFailsafeIntent,
        Header = 20,
        ProtectionLevel = 21,
    }
}
