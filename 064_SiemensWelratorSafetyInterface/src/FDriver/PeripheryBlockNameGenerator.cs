/*
 * Builds instance DB names for failsafe modules from an optional shadow prefix SH_, an optional
 * address prefix and the module's hardware name, then truncates the result. Whether the address
 * prefix is used comes from the owning CPU's program settings. That same flag selects the length
 * limit used for truncation.
 */
using System;
using System.Text;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation;

namespace Siemens.Welrator.Safety.Interface.FDriver
{
  public class PeripheryBlockNameGenerator : IPeripheryBlockNameGenerator
  {
    #region Definition

    /// <summary>
    /// Maximum length of IDB name (shadow (SH_) with address prefix (F12345/F12345_X1))
    /// </summary>
    private readonly int m_MaximumLenghtWithAddressPrefixEnabled = 31;

    /// <summary>
    /// Maximum length of IDB name (shadow (SH_))
    /// </summary>
    private readonly int m_MaximumLenghtWithAddressPrefixDisabled = 125;

    #endregion

    #region IPeripheryBlockNameGenerator implementation

    public string CreateDefaultIdbName(IFModule module, bool isShadow)
    {
      if (module == null)
        throw new ArgumentNullException("module");

      // The setting is inverted: the address prefix is used unless creation without prefix is
      // enabled.
      bool driverIdbHasAddressPrefix =
        !module.FCpu.FProgramSettings.CreationOfDriverIdbWithoutPrefixEnabled; // derivated from CPU attribute

      System.Text.StringBuilder moduleName = CreateAddressPrefixForModule(module, isShadow, driverIdbHasAddressPrefix);
      moduleName.Append(AdjustModuleName(module));

      return TruncateNameIfNeccesary(moduleName, driverIdbHasAddressPrefix, isShadow);
    }

    #endregion

    #region Private helper functions

    private string TruncateNameIfNeccesary(
      StringBuilder moduleName, bool driverIdbHasNamePrefix, bool isShadow)
    {
      // With address prefix the limit is 31, plus 3 for a shadow name, giving 34 or 31; without
      // the prefix it is 125 whether or not the name is a shadow name.
      int maximumLength = isShadow ? 3 : 0; // consider prefix SH_
      maximumLength = driverIdbHasNamePrefix ?
        maximumLength + m_MaximumLenghtWithAddressPrefixEnabled :
        m_MaximumLenghtWithAddressPrefixDisabled;

      if (moduleName.Length > maximumLength)
      {
        // Characters are removed from the end, so the prefixes are kept and only the module name
        // part is cut.
        moduleName.Remove(maximumLength,
                          moduleName.Length - maximumLength);
      }

      return moduleName.ToString();
    }

    private static System.Text.StringBuilder AdjustModuleName(IFModule module)
    {
      System.Text.StringBuilder moduleName = new System.Text.StringBuilder(module.HwcnName);

      // Spaces and double quotes are dropped and dots become underscores, e.g. DI 8x24VDC.1
      // becomes DI8x24VDC_1.
      moduleName.Replace(" ", string.Empty).Replace("\"", string.Empty).Replace('.', '_');
      return moduleName;
    }

    private System.Text.StringBuilder CreateAddressPrefixForModule(
      IFModule module, bool isShadow, bool driverIdbHasAddressPrefix)
    {
      var result = new StringBuilder();

      if (isShadow)
      {
        result.Append("SH_");
      }
      if (!driverIdbHasAddressPrefix)
      {
        return result;
      }

      result.Append("F");
      // D5 pads the base address to five digits, e.g. 12 gives F00012_, or F00012_X_ for an Fdx
      // module, preceded by SH_ for a shadow name.
      result.Append(module.ModuleInformation.InputBaseAddress.ToString("D5"));
      if (module.IsFdx)
      {
        result.Append("_X");
      }
      result.Append('_');

      return result;
    }

    #endregion
  }
}
