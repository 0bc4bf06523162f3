/*
 * Declares HighLevelCompare, a class without an access modifier and therefore internal to its
 * assembly, whose only member is an empty public constructor.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Utilities.Toolbox;
using Siemens.Welrator.Lang.NamedValueTypes.Internal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.DataTypes;
using Siemens.Automation.ObjectFrame.Attributes;
using Siemens.Welrator.Lang.BlockHandling.Common;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Toolbox.Symbols;
using Siemens.Welrator.Lang.Device;
using Siemens.Welrator.Lang.Language;
using Siemens.Welrator.Lang.Parts.DOLInternal.Internal;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.Parts.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.IntrReferences;
using Siemens.Welrator.Lang.LanguageServices.Internal.ObjectModel;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.MC7plus.Disassembler;
using Siemens.Welrator.Lang.MC7plus.Disassembler.Model.Asm;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.Lang.Parts.DOLInternal.Internal.Base;
using Siemens.Welrator.Lang.Utilities.Classic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare
{
  /// <summary>
  /// Since the class is internal, the public constructor still only lets code in the same assembly
  /// create an instance.
  /// </summary>
  class HighLevelCompare      
  {      
    #region Construction      
    /// <summary>
    /// Takes no arguments and sets nothing, as the class has no fields to initialize.
    /// </summary>
    public HighLevelCompare()      
    {      
    }      
    #endregion      

  }      
}
