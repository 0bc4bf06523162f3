/*
 * Finds the parameter that carries the tracer B-signature for a point input or point output
 * instruction. Init must run with the instruction's parameters and gate type before
 * BSignatureParameter is read. Init sorts the instruction into a selector: unconditional output,
 * conditional output or input. It then fetches the library element info for the CPU by gate type
 * name, takes the single tracer signature entry for that selector, and picks the single
 * B-signature parameter with that name. For any other gate type the stored parameter is cleared,
 * and reading the property throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using SelectorTypeEnum = Siemens.Welrator.Safety.Interface.KnowHow.SelectorTypeEnum;
using FOM = Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
  internal class TracerCalculationBSignatureMap : ITracerCalculationBSignatureMap
  {
    private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;
    private readonly FOM.IFCpu m_FCpu;
    private IBSignatureParameter m_BSignatureParameter;

    public TracerCalculationBSignatureMap( ILibraryKnowHowPlus libraryKnowHowPlus, FOM.IFCpu fCpu )
    {
      if (libraryKnowHowPlus == null)
        throw new ArgumentNullException(nameof (libraryKnowHowPlus));
      if (fCpu == null)
        throw new ArgumentNullException(nameof (fCpu));
      this.m_LibraryKnowHowPlus = libraryKnowHowPlus;
      this.m_FCpu = fCpu;
    }

    public void Init( IEnumerable<IInstructionParameter> parameters, GateType gateType )
    {
      // Only PointOutput, PointExtendedOutput and PointInput have a tracer B-signature. Any other
      // gate type sets the field to null, so calling Init again never leaves a previous
      // instruction's parameter behind.
      if ( (gateType == GateType.PointOutput || gateType == GateType.PointExtendedOutput || gateType == GateType.PointInput ? 1 : 0) == 0 )
      {
        this.m_BSignatureParameter = (IBSignatureParameter) null;
      }
      else
      {
        // The library element is looked up by the enum name of the gate type, for example
        // "PointInput".
        ILibElementInfo libElementInfo = this.m_LibraryKnowHowPlus.GetLibElementInfo(this.m_FCpu, gateType.ToString(), false);
        SelectorTypeEnum selectorTypeEnum = this.GetSelectorTypeEnum(parameters, gateType);
        this.m_BSignatureParameter = this.ResolveParameter(libElementInfo, selectorTypeEnum, parameters);
      }
    }

    private SelectorTypeEnum GetSelectorTypeEnum( IEnumerable<IInstructionParameter> parameters, GateType gateType )
    {
      SelectorTypeEnum selectorTypeEnum = SelectorTypeEnum.NONE;
      if (gateType == GateType.PointOutput || gateType == GateType.PointExtendedOutput)
      {
        // An output counts as unconditional when every interface parameter has a nonzero Section.
        // A single parameter in section 0 makes it conditional. With no interface parameters, All
        // returns true, which gives POUO.
        if (this.IsUnconditional(parameters))
          selectorTypeEnum = SelectorTypeEnum.POUO;
        else
          selectorTypeEnum = SelectorTypeEnum.POUC;
      }
      else if (gateType == GateType.PointInput)
        selectorTypeEnum = SelectorTypeEnum.POINP;
      return selectorTypeEnum;
    }

    private IBSignatureParameter ResolveParameter(
      ILibElementInfo libElementInfo,
      SelectorTypeEnum selectorTypeEnum,
      IEnumerable<IInstructionParameter> parameters )
    {
      // Single throws if the library lists no signature or several signatures for the selector. It
      // also throws if the parameters hold no B-signature parameter, or several, with the resolved
      // name.
      string bsignatureParameterName = libElementInfo.TracerSettings.TracerBSignatures.Single<ITracerBSignature>((Func<ITracerBSignature, bool>) (t => t.Type == selectorTypeEnum)).BSignature;
      return parameters.OfType<IBSignatureParameter>().Single<IBSignatureParameter>((Func<IBSignatureParameter, bool>) (t => t.Name == bsignatureParameterName));
    }

    private bool IsUnconditional( IEnumerable<IInstructionParameter> parameters )
    {
      return parameters.OfType<IInterfaceParameter>().All<IInterfaceParameter>((Func<IInterfaceParameter, bool>) (t => t.Section != 0));
    }

    private bool HasTracerCalculationBSignatureParameter => this.m_BSignatureParameter != null;

    public IBSignatureParameter BSignatureParameter
    {
      get
      {
        // This throws before Init has run, because the field starts as null. It also throws after
        // Init was called with a gate type that has no tracer B-signature.
        if (!this.HasTracerCalculationBSignatureParameter)
          throw new FCompilerException("This instruction has no BSignatureParameter. Call HasTracerCalculationBSignatureParameter before!");
        return this.m_BSignatureParameter;
      }
    }
  }
}
