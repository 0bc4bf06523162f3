using Siemens.Welrator.PlcLanguages.BlockLogic;
namespace Siemens.Welrator.Lang.Loader.DOL;

/// <summary>
/// This interface defines how to check the supremacy of specific loadable creation services.
/// </summary>
public interface ILoadableCreationCheck
{
    /// <summary>
    /// Checks if the specific loadable creation service can create a loadable
    /// for the other target plc.
    /// </summary>
    /// <param name="targetInfo">Plc-info for the target.</param>
    /// <returns><see langword="true"/> = Loadable creation is supported;
    ///          <see langword="false"/> = Loadable creation is not supported.</returns>
    /// <remarks>If a feature is available (e.g. a new single block-downloadable format) and only some firmware
    /// builds support that feature, then the implementation must take care that the feature is only
    /// activated for the target and not globally for the application.
    /// In special cases this behaviour could be disabled via it's options / user settings.</remarks>
    bool IsSupported(VELVOTROInfo targetInfo);

    /// <summary>
    /// Checks if the specific loadable creation service can create a loadable from the given
    /// IECPLObject, e.g. if the block only contains instructions which the service currently does not support.
    /// </summary>
    /// <param name="iecplObject">The IECPLObject for the loadable. May be <see langword="null"/>.</param>
    /// <returns><see langword="true"/> = Loadable creation is supported;
    ///          <see langword="false"/> = Loadable creation is not supported.</returns>
    /// <remarks>If a feature is available (e.g. a new single block-downloadable format) and only some firmware
    /// builds support that feature, then the implementation must take care that the feature is only
    /// activated for the target and not globally for the application.
    /// In special cases this behaviour could be disabled via it's options / user settings.</remarks>
    bool IsSupported(IIECPLObject iecplObject);
}
