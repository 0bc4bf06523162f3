using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using BSignatureInterface = Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded
{
    /// <summary>
    /// Facade used to create protection values.
    /// </summary>
    internal interface ICodedProtectionValueFactory
    {
        /// <summary>
        /// Creates a new to-be-ignored B-Signature value.
        /// </summary>
        /// <param name="value">The (first) usage of the to-be-ignored value.</param>
        IToBeIgnoredBSignatureValue CreateToBeIgnoredBSignatureValue(int value = 0);

        /// <summary>
        /// Creates a new to-be-ignored B-Signature value.
        /// </summary>
        /// <param name="values">The usages of the to-be-ignored value.</param>
        IToBeIgnoredBSignatureValue CreateToBeIgnoredBSignatureValue(IEnumerable<int> values);

        /// <summary>
        /// Creates a new B-Signature value.
        /// </summary>
        /// <param name="bSignatures">The B-Signatures represented by this value.</param>
        IBSignatureValue CreateBSignatureValue(IEnumerable<BSignatureInterface.IBSignature> bSignatures);

        /// <summary>
        /// Creates a new B-Signature value.
        /// </summary>
        /// <param name="bSignatures">The B-Signatures represented by this value.</param>
        IBSignatureValue CreateBSignatureValue(params BSignatureInterface.IBSignature[] bSignatures);

        /// <summary>
        /// Creates a new value that represents the beamed B-Signature at a specific point in code.
        /// </summary>
        /// <param name="targetParameter">The parameter that is accessed at that point in code.</param>
        IBSignatureValue CreateBeamedBSignatureValue(IBSignatureParameter targetParameter);

        /// <summary>
        /// Creates a new D-Signature value.
        /// For BOOL values this means values 0x0001 or 0x0000.
        /// For WORD values this means a D-Signature value based on the given interface member.
        /// </summary>
        /// <param name="dataMember">The member the value is based on.</param>
        IDSignatureValue CreateDSignature(ICompileInterfaceMember dataMember);

        /// <summary>
        /// Creates a new D-Signature value.
        /// For BOOL values this means values 0x0001 or 0x0000.
        /// For WORD values this means a D-Signature value based on the given plain value.
        /// </summary>
        /// <param name="value">The value to calculate the D-Signature value from.</param>
        IDSignatureValue CreateDSignature(int value);

        /// <summary>
        /// Creates a new D-Signature value based on the given B-Signature value.
        /// For BOOL values this means values 0x0001 or 0x0000.
        /// For WORD values this means a D-Signature value based on the given B-Signature value.
        /// </summary>
        /// <param name="bSignature">The B-Signature value to calculate the D-Signature value from.</param>
        /// <param name="operandType">The type of the operand to create this value for.</param>
        IDSignatureValue CreateDSignature(IBSignatureValue bSignature, TypeClass operandType);

        /// <summary>
        /// Creates a new tracer value.
        /// </summary>
        /// <param name="value">The plain value of the tracer.</param>
        ITracerValue CreateTracerValue(long value);

        /// <summary>
        /// Creates a new value that represents a B-signature correction for a beamed transfer.
        /// </summary>
        /// <param name="codedBSignatureCorrectionParameter">
        /// The destination information that is used to check the destination validity.
        /// </param>
        IBSignatureCorrectionValue CreateBeamedBSignatureCorrectionValue(
            ICodedBSignatureCorrectionParameter codedBSignatureCorrectionParameter);

        /// <summary>
        /// Creates a new value that represents a default B-signature correction.
        /// </summary>
        IBSignatureCorrectionValue CreateDefaultBSignatureCorrectionValue();

        /// <summary>
        /// Creates a new value that represents a B-signature correction for a beamed transfer.
        /// </summary>
        /// <param name="type">The type of the correction parameter.</param>
        /// <param name="bitOffset">The bit offset for a GCTX member.</param>
        /// <param name="grantLength">The grant length of a GCTX member.</param>
        /// <param name="gctxMembers">The GCTX member state of this parameter.</param>
        IBSignatureCorrectionValue CreateBSignatureCorrectionParameter(TypeClass type, uint bitOffset,
            uint grantLength, GctxMembers gctxMembers);

        /// <summary>
        /// Creates a new value that represents a data point of the GCTX.
        /// </summary>
        /// <param name="operandType">The type of the value.</param>
        /// <param name="offset">The bit offset for a GCTX member.</param>
        /// <param name="grantLength">The grant length of a GCTX member.</param>
        /// <param name="gctxMembers">The GCTX member state of this parameter.</param>
        IValue CreateGlobalContextValue(TypeClass operandType, uint offset, uint grantLength,
            GctxMembers gctxMembers);
    }
}
