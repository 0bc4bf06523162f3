/*
 * Builds protection elements for global data from a compile interface member and long values. The
 * value can be a B-signature, an overwriting constant, or a B-signature with an instance
 * B-signature for static init. A CCorr value yields a data member init element. A CCorr array
 * element is built under a top-level IBlockEvtalinble.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory
{
    internal interface ICodedProtectionProtectionElementFactory
    {
        Welrator.Safety.Interface.Compiler.Plus.CodedProtection.IProtectionElement CreateForNewGlobalDataConcept(Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember compileIntefaceMember, long bsignature);

        Welrator.Safety.Interface.Compiler.Plus.CodedProtection.IProtectionElement CreateForNewGlobalDataConceptOverwriteConstant(Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember compileIntefaceMember, long constant);

        /// <summary>
        /// Takes two longs, the member's B-signature and the instance B-signature, where the other
        /// single-member methods take one.
        /// </summary>
        Welrator.Safety.Interface.Compiler.Plus.CodedProtection.IProtectionElement CreateForNewGlobalDataConceptStaticInitOnly(Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember compileIntefaceMember,
        long bsignature, long instanceBsignature);

        /// <summary>
        /// Unlike the first three, returns the narrower IDataMemberInitProtectionElement; the array
        /// variant returns ICCorrArrayProtectionElement and takes an array parent member instead of
        /// a value.
        /// </summary>
        IDataMemberInitProtectionElement CreateForNewGlobalDataConceptCCorr(Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember cCorrInterfaceMember, long value);

        ICCorrArrayProtectionElement CreateForNewGlobalDataConceptCCorrArray(IBlockEvtalinble topLevelEvtalinble,
                                                                               Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember arrayParent);
    }
}
