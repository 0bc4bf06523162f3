/*
 * Creates the pieces of a coded tree. These are basic blocks (standalone, child of a parent, or
 * correction block for a jump), propagation macros and their info, and user variable state. It
 * also creates temp B-signature assigner descriptions and the map relating variables to them.
 */
using System;

using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;

using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory {
  internal interface ICodedTreeFactory {
    IBasicBlock CreateBasicBlock(String id);

    IBasicBlock CreateBasicBlock(IBasicBlock parent, String id);

    /// <summary>
    /// Takes the jump block in place of a parent block.
    /// </summary>
    IBasicBlock CreateCorrectionBasicBlock(IBasicBlock jump, String id);

    IPropagationMacro CreatePropagationMacro(ICompilerMacroTargetInformation target, ICompilerMacroPropagation propagation);

    IPropagationInfo CreatePropagationInfo(IMacroInstruction macroInstruction, IPropagationMacro propagationMacro);

    IUserVariableState CreateUserVariableState();

    /// <summary>
    /// Takes no interface value, unlike the pure and target variants.
    /// </summary>
    ITempBSignatureAssignerDescription CreateMacroCacheBSignatureAssignerDescription();

    ITempBSignatureAssignerDescription CreatePureTempBSignatureAssignerDescription(IInterfaceValue interfaceValue);

    IVariableToBSignatureAssignerDescriptionMap CreateVariableToBSignatureAssignerDescriptionMap();

    /// <summary>
    /// Like the pure variant, but also binds the description to the given target signature.
    /// </summary>
    ITempBSignatureAssignerDescription CreateTargetTempBSignatureAssignerDescription(IInterfaceValue interfaceValue,
      IBSignature targetSignature);
  }
}
