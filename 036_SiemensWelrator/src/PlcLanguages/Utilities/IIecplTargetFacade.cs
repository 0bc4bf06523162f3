using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
  /// <summary>
  ///   Provides functionality regarding iecpl 
  /// </summary>
  public interface IIecplTargetFacade
  {
    /// <summary>
    ///   Determines whether target is a classic dataset or not
    /// </summary>
    /// <param name="block">The block</param>
    /// <returns>
    ///   <c>true</c> if target is a classic dataset; otherwise, <c>false</c>.
    /// </returns>
    bool IsClassicPLC(ICoreObject block);

    /// <summary>
    /// Determines whether [is plus PLC] [the specified block].
    /// </summary>
    /// <param name="block">The block.</param>
    /// <returns>   <c>true</c> if [is plus PLC] [the specified block]; otherwise, <c>false</c></returns>
    bool IsPlusPLC(ICoreObject block);

    /// <summary>
    /// Gets the cached controller target.
    /// </summary>
    /// <param name="coreObject">The block or target.</param>
    /// <returns>ICoreObject controller target (otherwise, null)</returns>
    ICoreObject GetControllerTarget(ICoreObject coreObject);

    /// <summary>
    /// Gets the cached controller target.
    /// </summary>
    /// <param name="browsableObject">The browsable object.</param>
    /// <returns>ICoreObject controller target (otherwise, null)</returns>
    ICoreObject GetControllerTarget(IBrowsable browsableObject);

    /// <summary>
    /// Gets the cached controller target.
    /// </summary>
    /// <param name="browsableObject">The browsable object.</param>
    /// <param name="func">The function.</param>
    /// <returns>ICoreObject controller target (otherwise, null)</returns>
    ICoreObject GetControllerTarget(IBrowsable browsableObject, Func<IDomainContext, ICoreObject> func);

    /// <summary>
    /// Gets the plc feature set provider.
    /// </summary>
    /// <param name="blockOrTarget">The block.</param>
    /// <returns>ITargetInfoContainer targetinfo cache (nothing if error take place)</returns>
    IFeatureSetProvider GetPlcFeatureSetProvider(ICoreObject blockOrTarget);

    /// <summary>
    /// Gets the target information.
    /// </summary>
    /// <param name="blockOrTarget">The block.</param>
    /// <returns>ITargetInfoContainer targetinfo cache (nothing if error take place)</returns>
    ITargetInfoContainer GetTargetInfo(ICoreObject blockOrTarget);
  }
}
