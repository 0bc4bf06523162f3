using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget.LibTree
{
  /// <summary>
  /// Filtering constants for library sections, that define groups of optionally available instructions.
  /// </summary>
  [Flags]
  public enum LibTreeSection
  {
    /// <summary>
    /// No instruction is visible
    /// </summary>
    None = 0x00,
    /// <summary>
    /// The basic instruction set
    /// </summary>
    Basic = 0x01,
    /// <summary>
    /// Instruction-extension: extended instructions
    /// </summary>
    Extended = 0x02,
    /// <summary>
    /// Instruction-extension: technology instructions
    /// </summary>
    Technology = 0x04,
    /// <summary>
    /// Instruction-extension: communication instructions
    /// </summary>
    Communication = 0x08,
    /// <summary>
    /// Instruction-extension: optional instructions
    /// </summary>
    Optional = 0x10,
    /// <summary>
    /// All available instructions
    /// </summary>
    All = 0x1F
  }
}
