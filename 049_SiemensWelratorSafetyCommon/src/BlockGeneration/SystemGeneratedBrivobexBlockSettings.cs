/*
 * Applies one fixed set of code block settings after rejecting a null block: the IEC check, debug
 * info and automatic ENO generation are all switched off.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
  /// <summary>
  /// Shared code block settings for generated BRIVOBEX blocks.
  /// </summary>
  internal class SystemGeneratedBrivobexBlockSettings : ISystemGeneratedBrivobexBlockSettings
  {
    public void ApplyCodeBlockSettings(IFCodeBlock codeBlock)
    {
      if (codeBlock == null)
      {
        throw new ArgumentNullException("codeBlock");
      }

      codeBlock.IecCheck = false;
      codeBlock.DisableDebugInfo();
      codeBlock.DisableAutoEnoGeneration();
    }
  }
}
