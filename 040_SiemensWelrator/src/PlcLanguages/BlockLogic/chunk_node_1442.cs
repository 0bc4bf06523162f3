using System;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  /// <summary>
  /// Provides target info retrieval for targets that are currently offline.
  /// </summary>
  internal abstract class AbstractOfflineTargetInfoDataProvider : ITargetInfoDataProvider
  {
    #region Constants

    /// <summary>
    /// Project version V21.
    /// </summary>
    protected const ProjectVersion ProjectVersionV21 = ProjectVersion.V21_00;

    #endregion

    #region Properties implementing/overriding ITargetInfoDataProvider

    /// <inheritdoc />
    public Automation.ObjectFrame.ICoreObject ControllerTarget { get; protected set; } = null;

        /// <inheritdoc />
        public virtual ProjectVersion GetMaximalSupportedVersion()
        {
            // V21 in the encoding used here: 0x15 in the top byte is 21.
            return ProjectVersionV21;
        }

        protected static ProjectVersion GetOfflineCompatibilityVersion( Siemens.Automation.ObjectFrame.ICoreObject target )
    {
      if ( target == null || target.IsDeleted )
      {
        // A null or deleted target yields all version bits with the augmentation part cleared,
        // instead of asking the release management service.
        return ProjectVersion.Version_Mask & ~ProjectVersion.Augmentation_Mask;
      }
      return ProjectVersionUtil.GetProjectVersion( target.DlcLocater().GetCommonService<Automation.CommonServices.ReleaseManagement.IReleaseManagementService>() );
    }
    #endregion

    #region Methods implementing/overriding ITargetInfoDataProvider

    /// <inheritdoc />
    public abstract ProjectVersion     GetCompatibilityVersion();
    /// <inheritdoc />
    public abstract ProjectVersion     GetMinimalSupportedVersion();
    /// <inheritdoc />
    public abstract bool TryGetPlcHwcnInfo( out PlcHwcnInfo hwcnInfo );

    #endregion
  }

  /// <summary>
  /// Implements specifics for obtaining plc target infos when going online.
  /// </summary>
  internal sealed class GoingOnlineTargetInfoDataProvider : AbstractOfflineTargetInfoDataProvider
  {
    #region Construction and destruction

    /// <summary>
    /// Construct a new instance for the given target.
    /// </summary>
    /// <param name="target">The controller target.</param>
    internal GoingOnlineTargetInfoDataProvider( Siemens.Automation.ObjectFrame.ICoreObject target )
    {
      // Keeps the given object as it is, while OfflineTargetInfoDataProvider stores
      // target.GetTarget().
      if ( target == null ) { throw new ArgumentNullException( nameof( target ) ); }
      ControllerTarget = target;
    }

    #endregion

    #region Methods overriding AbstractOfflineTargetInfoDataProvider

    /// <inheritdoc />
    public override bool TryGetPlcHwcnInfo( out PlcHwcnInfo hwcnInfo )
    {
      hwcnInfo = null;
      if ( ControllerTarget != null )
      {
        string plcTypeName = null;
        string plcTypeVersion = null;

        string onlPlcOrderNo = null;
        string onlPlcFirmware = null;

        HwConfiguration.Model.IDeviceItemData deviceItemData = ControllerTarget.TryGetAttributeSet<HwConfiguration.Model.IDeviceItemData>();
        if ( deviceItemData != null )
        {
          onlPlcOrderNo = deviceItemData.OrderNumber;
          onlPlcFirmware = deviceItemData.FwVersion;
        }

        HwConfiguration.Model.IConfigBaseData configBaseData = ControllerTarget.TryGetAttributeSet<HwConfiguration.Model.IConfigBaseData>();
        if ( configBaseData != null )
        {
          plcTypeName = configBaseData.ConfigObjectTypeName;
          plcTypeVersion = configBaseData.ConfigObjectTypeVersion;
        }

        // Always built once the target is set, even when both attribute sets are missing and all
        // fields are null.
        hwcnInfo = new PlcHwcnInfo( plcTypeName, plcTypeVersion, onlPlcOrderNo, onlPlcFirmware );
      }
      return hwcnInfo != null;
    }

    /// <inheritdoc />
    public override ProjectVersion GetCompatibilityVersion()
    {
      return GetOfflineCompatibilityVersion( ControllerTarget );
    }

    /// <inheritdoc />
    public override ProjectVersion GetMinimalSupportedVersion()
    {
      return ProjectVersionV21;
    }

    #endregion
  }

  /// <summary>
  /// Implements specifics for obtaining plc target infos in any offline case.
  /// </summary>
  internal sealed class OfflineTargetInfoDataProvider : AbstractOfflineTargetInfoDataProvider
  {
    #region Construction and destruction

    internal OfflineTargetInfoDataProvider( Siemens.Automation.ObjectFrame.ICoreObject target )
    {
      if ( target == null ) { throw new ArgumentNullException( nameof( target ) ); }
      ControllerTarget = target.GetTarget();
    }

    #endregion

    #region Methods overriding AbstractOfflineTargetInfoDataProvider

    /// <inheritdoc />
    public override bool TryGetPlcHwcnInfo( out PlcHwcnInfo hwcnInfo )
    {
      hwcnInfo = null;
      if ( ControllerTarget != null )
      {
        string offPlcOrderNo = null;
        string offPlcFirmware = null;

        HwConfiguration.Model.IDeviceItemData deviceItemData = ControllerTarget.TryGetAttributeSet<HwConfiguration.Model.IDeviceItemData>();
        if ( deviceItemData != null )
        {
          offPlcOrderNo = deviceItemData.OrderNumber;
          offPlcFirmware = deviceItemData.FwVersion;
        }

        string baseObjectType = null;
        string baseObjectTypeVersion = null;

        HwConfiguration.Model.IConfigBaseData configBaseData = ControllerTarget.TryGetAttributeSet<HwConfiguration.Model.IConfigBaseData>();
        if ( configBaseData != null )
        {
          baseObjectType = configBaseData.ConfigObjectTypeName;
          baseObjectTypeVersion = configBaseData.ConfigObjectTypeVersion;
        }

        // check for definition of mlfb in card reader slot data & resolve card reader data if available
        string hwcnResolvsedCardReaderTypeName = null;
        // For a card reader slot the resolved data replaces the hardware data read above; if
        // resolving fails no info is returned.
        if ( ControllerTarget.IsTypeOf( typeof (Automation.DomainModel.CardReaderSlotData).FullName )
             && !InternalUtilities.ResolveCardReaderData( ControllerTarget, out hwcnResolvsedCardReaderTypeName, out baseObjectType, out baseObjectTypeVersion, out offPlcOrderNo, out offPlcFirmware ) )
        {
          return false;
        }

        hwcnInfo = new PlcHwcnInfo( baseObjectType, baseObjectTypeVersion, offPlcOrderNo, offPlcFirmware );
      }
      return hwcnInfo != null;
    }

    /// <inheritdoc />
    public override ProjectVersion GetCompatibilityVersion()
    {
      return GetOfflineCompatibilityVersion( ControllerTarget );
    }

    /// <inheritdoc />
    public override ProjectVersion GetMinimalSupportedVersion()
    {
      return ProjectVersionV21;
    }
    #endregion
  }

  /// <summary>
  /// Factory to create an instance, that is an implementation of interface
  /// <see cref="ITargetInfoDataProvider"/>. The created instance depends on whether the controller target
  /// of the given object is an online object or not.
  /// </summary>
  internal class OfflineTargetInfoDataProviderFactory : Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DlcBase, IOfflineTargetInfoDataProviderFactory
  {
    #region Methods
    public static ITargetInfoDataProvider CreateTargetInfoDataProvider( Automation.ObjectFrame.ICoreObject target )
    {
      if ( target == null ) { throw new ArgumentNullException( nameof( target ) ); }

      // Any object is mapped to its controller target; an object with no controller target is
      // rejected below.
      target = ( (Utilities.IIecplTargetFacade) Utilities.IecplUtilitiesFacade.Instance ).GetControllerTarget( target );

      if ( target == null ) { throw new NotSupportedException( "The object passed in parameter 'target' is not a valid controller target." ); }

      // only an online target should use the special purpose built data provider.
      // otherwise we get problems if the online project with all online names has been set to offline
      // but the configuration is still online. A GoingOffline attempt than will yield
      // an exception in the PEP build because the plc firmware version and order number do not match anymore.
      if ( target.IsTypeOf( typeof(Automation.DomainModel.OnlineObjectData).FullName ) )
      {
        return new GoingOnlineTargetInfoDataProvider( target );
      }

      return new OfflineTargetInfoDataProvider( target );
    }
    #endregion

    #region IOfflineTargetInfoDataProvider Members

    ITargetInfoDataProvider IOfflineTargetInfoDataProviderFactory.CreateTargetInfoDataProvider( Automation.ObjectFrame.ICoreObject offlineTarget )
    {
      return CreateTargetInfoDataProvider( offlineTarget ); //for upward compatibility.
    }
    #endregion
  }
}
