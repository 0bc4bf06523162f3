using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
  /// <summary>
  /// Simatic storage access data: offsets, id path, section, area, access modifier and objects,
  /// plus accessibility flags.
  /// </summary>
  internal class TempSimaticStorageData : TempStorageData
  {
    #region fields

    public uint AbsOffset { get; set; }

    public AccessModifier AccessModifier { get; set; }

    public IAccessObject[] AccessObjects { get; set; }

    public Siemens.Welrator.Lang.BlockInterface.DOLExternal.Accessibility Accessibility { get; set; }

      public Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea AccessedArea { get; set; }
 
    public Section Section { get; set; }

    public uint[] IdPath { get; set; }

    public bool IsSymbolicOnly { get; set; }

    public bool IsReadOnly { get; set; }

    internal TempSimaticStorageData TmpSimaticStorageData
    {
      get { return this;}
    }
    #endregion // end of fields

    #region constructors
    /// <summary>
    /// Stores idPath and accessObjects by reference. Holders copied from this one therefore share
    /// the same arrays.
    /// </summary>
    internal TempSimaticStorageData(
      uint absOffset, uint[] idPath, Section section,
      Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea accessedArea,
      AccessModifier accessModifier, IAccessObject[] accessObjects,
      bool isSymbolicOnly, bool isReadOnly, Siemens.Welrator.Lang.BlockInterface.DOLExternal.Accessibility accessibility,
      TempStorageData tempStorageData)
      :
      base(
      tempStorageData.ParentSpecificStatement, tempStorageData.IsByteBool,
      tempStorageData.TmpOperandData)
    {
      // The assignment order does not matter, because each value goes to its own property.
      AbsOffset = absOffset;
      IdPath = idPath;
      Section = section;
      AccessedArea = accessedArea;
      AccessModifier = accessModifier;
      IsSymbolicOnly = isSymbolicOnly;
      IsReadOnly = isReadOnly;
      AccessObjects = accessObjects;
      Accessibility = accessibility;
    }

    /// <summary>
    /// The same, with the members' public accessibility (kept as the block interface's).
    /// </summary>
    internal TempSimaticStorageData(
      uint absOffset, uint[] idPath, Section section,
      Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea accessedArea,
      AccessModifier accessModifier, IAccessObject[] accessObjects,
      bool isSymbolicOnly, bool isReadOnly, Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility accessibility,
      TempStorageData tempStorageData)
      : this(absOffset, idPath, section, accessedArea, accessModifier, accessObjects, isSymbolicOnly, isReadOnly,
        accessibility.ToBlockInterfaceAccessibility(), tempStorageData)
    {
    }
    #endregion
  }
}
