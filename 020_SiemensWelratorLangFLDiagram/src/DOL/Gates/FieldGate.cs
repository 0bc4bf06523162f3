/*
 * Declares a gate type that only overrides the node count of its base class, which handles plus
 * code with EN only.
 */
using System.ComponentModel.Design;

using Siemens.Automation.DomainServices.ObjectFrameGeneratorProvider.Meta;
using Siemens.Automation.DomainServices.TypeProvider.Meta;
using Siemens.Welrator.Lang.BlockLogic.Internal.IOFormula;
using Siemens.Welrator.Lang.BlockLogic.Internal.IOFormula.PlusGeneration;
using Siemens.Welrator.Lang.BlockLogic.Internal.Variables;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.ErrorHandling;
using Siemens.Welrator.Lang.Errors.TIA;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Group;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Mngt.BinaryMath;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.DotNetCalls.BinOpImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.ObjectFrameClasses;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.PinLevelMapping.DOL.External.ApplyMapping;
using Siemens.Welrator.Lang.FLDiagram.PinLevelMapping.DOL.External.PlusGeneratorMapping;
using Siemens.Welrator.Lang.FLDiagram.Properties;
using Siemens.Welrator.Lang.FLDiagram.ResourceHandling.BaseClasses;
using Siemens.Welrator.Lang.FLDiagram.TypesInfosWorld.Shared;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.NativeIdent;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.NonNativeIdent;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.TIA.Internal.SystemDataTypes;
using Siemens.Welrator.Lang.ValueRepresentation.DOLExternal.Value;
using Siemens.Welrator.Lang.ValueRepresentation.DOLExternal.ValueRepresentationSimple;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface.Core;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
  /// <summary>
  /// Besides the constructor, this class adds only the NoOfNodes override. All code generation and
  /// pin handling are inherited from PlusOnlyEnGate.
  /// </summary>
  internal class FieldGate : PlusOnlyEnGate
  {
    #region Constructors & Destructors

    /// <summary>
    /// Forwards family and type unchanged to the base constructor and keeps no state of its own.
    /// </summary>
    public FieldGate(IFLDFamily family, GateTypeInternal type) 
      : base(family, type)
    {
    }
    #endregion

    #region Public methods

    /// <summary>
    /// Returns the fixed value 4 for every part and never reads partAttributes. As a result, the
    /// node count cannot vary with how a part is configured, unlike a count derived from
    /// attributes.
    /// </summary>
    public override int NoOfNodes(IFLDPartAttributes partAttributes)
    {
      return 4;
    }
    #endregion
  }
}
