/*
 * Replaces the usual qualifier text of a B-signature parameter with a reference to a named
 * read-only constant in the block's compile interface. This happens only when the parameter
 * carries exactly one fixed persisted B-signature, or one persisted B-signature of Option type,
 * and the block uses persisted descriptors. When the name is first seen, it creates the constant
 * in an edit session, writes the signature value into it and records the name on the signature.
 * Later calls find the existing member and return only the reference. All other cases fall back to
 * the base conversion.
 */
using Siemens.Welrator.Safety.Common.Qualifiers;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using System;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Common.Conventions;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded
{
    /// <summary>
    /// BSignature values are converted into constants. The constants are compile interface members. 
    /// </summary> 
    internal class BrivobexBSignatureToConstantMacroConvert : BrivobexMacroConvert
    {
        #region Construction

        /// <summary>
        /// Both converters go to the base unchanged, and the base rejects a null qualifiers
        /// converter.
        /// </summary>
        public BrivobexBSignatureToConstantMacroConvert(IQualifiersConvert qualifiersConvert, ITypedConstantConverter typedConstantConverter)
            : base(qualifiersConvert, typedConstantConverter)
        {
        }
        #endregion

        #region Override

        public override string GetValue(IInstructionParameter parameter, IMacroInstruction macroInstruction)
        {
            IBSignatureParameter bSignatureParameter = parameter as IBSignatureParameter;

            // Every condition must hold: the as-cast gives null for other parameter kinds, and
            // Count() == 1 protects the Single() call below, so zero or several signatures use the
            // base text.
            if (bSignatureParameter != null && bSignatureParameter.HasValue && bSignatureParameter.Value.BSignatures.Count() == 1 && bSignatureParameter.HasInterfaceParameter 
                && macroInstruction.ParentInstructionBlock.Block.UsePersistedBSignatureDescriptor)
            {
                IBSignature bSignature = bSignatureParameter.Value.BSignatures.Single();
                if (IsRelevantBSignature(bSignature))
                {
                    // The name is built from the interface parameter's qualifier, converted to
                    // text, and from the signature itself.
                    string constantName = GetBSignatureConstantName(QualifiersConvert.Convert(bSignatureParameter.InterfaceParameter.Value.Qualifier), bSignature);

                    ICompileInterface compileInterface = macroInstruction.ParentInstructionBlock.Block.CompileInterface;
                    // Creating the member only when it is absent lets macros that share a constant
                    // name reuse one constant, so the value and the name change are written only
                    // on first creation.
                    if (!compileInterface.HasCompileInterfaceMember(constantName))
                    {
                        using (ICompileInterfaceEditSession editSession = compileInterface.CreateEditSession())
                        {
                            editSession.GetOrCreate(VariableDefinition.Create(constantName, bSignatureParameter.DataType.OperandType, Lang.BlockInterface.DOLExternal.Section.Constant, VariableSettings.CLDReadOnly));
                            // The value is set inside the same session after GetOrCreate, because
                            // the child must already exist in the block interface to be found by
                            // name.
                            macroInstruction.ParentInstructionBlock.Block.BlockInterface.GetChildByName(constantName).SetValue(bSignature.BSignatureValue);
                        }

                        ((IPersistedBSignatureChange)bSignature).ChangeLocalConstantName(constantName);
                    }

                    // A constant named X is returned as #"X".
                    return "#\"" + constantName + "\"";
                }
            }

            return base.GetValue(parameter, macroInstruction);
        }

        /// <summary>
        /// Fixed signatures get a name made from the qualifier and the fixed type; other signatures
        /// take their stored local constant name and ignore the qualifier, and the cast holds
        /// because only signatures accepted by IsRelevantBSignature reach here.
        /// </summary>
        private string GetBSignatureConstantName(string qualifier, IBSignature bSignature)
        {
            if (bSignature is IPersistedFixedBSignature fixedBSignature)
            {
                return ParameternameConventions.GetBSignatureConstantName(qualifier, fixedBSignature.FixedType);
            }

            return ((IPersistedBSignature)bSignature).LocalConstantDefinition.LocalConstantName;
        }

        /// <summary>
        /// Accepts any fixed persisted signature, but a plain persisted signature only when its
        /// SignatureType is Option.
        /// </summary>
        private bool IsRelevantBSignature(IBSignature bSignature)
        {
            return bSignature is Plus.CodedProtection.BSignature.Interface.IPersistedFixedBSignature || (bSignature is Plus.CodedProtection.BSignature.Interface.IPersistedBSignature bSignatureOption
                                                                                                        && bSignatureOption.SignatureType == FailsafeBSignatureType.Option);
        }
        #endregion
    }
}
