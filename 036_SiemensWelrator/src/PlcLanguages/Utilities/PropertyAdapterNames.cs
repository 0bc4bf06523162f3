/*
 * Defines string keys for properties of block interface elements, plus two lists built from them.
 * Most keys share the PlcLanguages.BlockInterfaceService prefix, with ClientAttributes, ProDiag,
 * OOP and owner keys beside them. Because the keys are const, their values are compiled into every
 * assembly that uses them, so changing one needs those assemblies rebuilt.
 */
namespace Siemens.Welrator.PlcLanguages.Utilities
{
  using System.Collections.Generic;

  public static class PropertyAdapterNames
  {
    /// <summary>
    /// Builds a new list on every read, so a caller may change its copy freely. It holds 33 keys
    /// and leaves out Monitor, Icon, OOPAccessibility, OOPBelongsToClass and Owner; HmiWritable
    /// comes before HmiV here, unlike the declaration order.
    /// </summary>
    public static List<string> PropertyNames => new List<string> { Name, Type, Access, Comment, HmiA,
      HmiWritable, HmiV, Init, Offset, Remanence, Retain, RetainCheck, S7Eng, S7High, S7Link, S7Low, S7Param,
      S7Read, S7Ref, S7Test, S7Vis, SetPoint, Snap, Split, StartValue, Value,
      S7HiddenAssignment, S7PredefAssignment, S7ShowAssignmentIfParamsNotIdentical,
      SupervisedOperandState, SupervisedOperandCount, SupervisedOperandDerivedState, SupervisedOperandDerivedCount };

    /// <summary>
    /// Also a fresh list on each read, holding only Name and Type.
    /// </summary>
    public static List<string> EditablePropertys => new List<string> { Name, Type };

    public const string Name = "PlcLanguages.BlockInterfaceService.Name";
    public const string Type = "PlcLanguages.BlockInterfaceService.Type";
    public const string Access = "PlcLanguages.BlockInterfaceService.Accessibility";
    public const string Comment = "PlcLanguages.BlockInterfaceService.Comment";
    public const string HmiA = "PlcLanguages.BlockInterfaceService.HmiAccessible";
    public const string HmiV = "PlcLanguages.BlockInterfaceService.HmiVisible";
    public const string HmiWritable = "PlcLanguages.BlockInterfaceService.HmiWritable";
    public const string Init = "PlcLanguages.BlockInterfaceService.Initial";
    public const string Monitor = "PlcLanguages.BlockInterfaceService.MonitorValue";
    public const string Offset = "PlcLanguages.BlockInterfaceService.Offset";
    public const string Remanence = "PlcLanguages.BlockInterfaceService.Remanence";
    public const string Retain = "PlcLanguages.BlockInterfaceService.Retain";
    public const string RetainCheck = "PlcLanguages.BlockInterfaceService.RetainCheck";
    public const string S7Eng = "PlcLanguages.BlockInterfaceService.ClientAttributes.S7_EngineeringUnit";
    public const string S7High = "PlcLanguages.BlockInterfaceService.ClientAttributes.S7_HighLimit";
    public const string S7Link = "PlcLanguages.BlockInterfaceService.ClientAttributes.S7_Link";
    public const string S7Low = "PlcLanguages.BlockInterfaceService.ClientAttributes.S7_LowLimit";
    public const string S7Param = "PlcLanguages.BlockInterfaceService.ClientAttributes.S7_Param";
    public const string S7Read = "PlcLanguages.BlockInterfaceService.ClientAttributes.S7_ReadbackOfVariables";
    public const string S7Ref = "PlcLanguages.BlockInterfaceService.ClientAttributes.S7_EnumerationReference";
    public const string S7Test = "PlcLanguages.BlockInterfaceService.ClientAttributes.S7_Test";
    public const string S7Vis = "PlcLanguages.BlockInterfaceService.ClientAttributes.S7_Visible";
    public const string SetPoint = "PlcLanguages.BlockInterfaceService.SetPoint";
    /// <summary>
    /// The only key with the PlcLanguages.BlockInterface prefix instead of
    /// PlcLanguages.BlockInterfaceService, so a prefix test on the service name does not include
    /// it.
    /// </summary>
    public const string Snap = "PlcLanguages.BlockInterface.Snapshot";
    public const string Split = "PlcLanguages.BlockInterfaceService.NameSplit4AT";
    public const string StartValue = "PlcLanguages.BlockInterfaceService.StartValue";
    public const string Value = "PlcLanguages.BlockInterfaceService.Value";
    public const string S7HiddenAssignment = "PlcLanguages.BlockInterfaceService.S7_HiddenAssignment";
    public const string S7PredefAssignment = "PlcLanguages.BlockInterfaceService.S7_PredefinedAssignment";
    public const string S7ShowAssignmentIfParamsNotIdentical = "PlcLanguages.BlockInterfaceService.S7_ShowAssignmentIfParamsNotIdentical";
    /// <summary>
    /// The four supervised-operand keys use the ProDiag prefix and close PropertyNames in this
    /// order.
    /// </summary>
    public const string SupervisedOperandState = "ProDiag.SupervisedOperandState";
    public const string SupervisedOperandCount = "ProDiag.SupervisedOperandCount";
    public const string SupervisedOperandDerivedState = "ProDiag.SupervisedOperandDerivedState";
    public const string SupervisedOperandDerivedCount = "ProDiag.SupervisedOperandDerivedCount";
    public const string Icon = "PlcLanguages.BlockInterfaceService.Icon";
    public const string OOPAccessibility = "PlcLanguages.OOP.Accessibility";
    public const string OOPBelongsToClass = "PlcLanguages.OOP.BelongsToClass";
    /// <summary>
    /// Property key to store that the element belongs to a type/library
    /// </summary>
    public const string Owner = "Siemens.Welrator.Lang.Owner";
  }
}
