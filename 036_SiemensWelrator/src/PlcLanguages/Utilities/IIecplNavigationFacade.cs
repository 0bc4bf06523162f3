using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
  /// <summary>
  ///   Provides functionality regarding iecpl navigation
  /// </summary>
  public interface IIecplNavigationFacade
  {
    /// <summary>
    ///   Gets the core object from browser element.
    /// </summary>
    /// <param name="browserElement">The browser element.</param>
    /// <param name="tryDomainContext">if set to <c>true</c> [try domain context].</param>
    /// <returns>The core object</returns>
    ICoreObject GetCoreObjectFromBrowsable(IBrowsable browserElement, bool tryDomainContext);

    /// <summary>
    ///   Gets a iec pl object for a given block
    /// </summary>
    /// <param name="block">The block</param>
    /// <returns>The plc block</returns>
    IIECPLObject GetIECPLObject(ICoreObject block);
  }
}
