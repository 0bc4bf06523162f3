using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
    /// <summary>
    /// Builds identifier and signature strings for members and values, used by the compile
    /// signature. GetIdentifier has overloads for a member, a member inside a parent block, and an
    /// evtalinble value. Most methods return strings, and GetBIChainForLocalIdb yields a whole
    /// chain of signatures.
    /// </summary>
    internal interface ICompileSignatureValueBuilder
    {
        /// <summary>
        /// Build the identifier for given argument.
        /// </summary>
        /// <param name="compileInterfaceMember">The member where to build the identifier for.</param>
        /// <param name="evtalinble">Get the parent block</param>
        /// <returns>The identifier for the given member.</returns>
        string GetIdentifier(ICompileInterfaceMember compileInterfaceMember, IBlockEvtalinble evtalinble);

        /// <summary>
        /// Build the identifier for given argument.
        /// </summary>
        /// <param name="evtalinbleValue">The member where to build the identifier for.</param>
        /// <returns>The identifier for the given member.</returns>
        string GetIdentifier(IEvtalinbleValue evtalinbleValue);

        /// <summary>
        /// Overload that builds the identifier without a parent block context.
        /// </summary>
        string GetIdentifier(ICompileInterfaceMember compileInterfaceMember);

        /// <summary>
        /// Get the b-signature within the data member context. The format is as follows: 
        /// * fprogram
        ///   * falbk instance e.g. fprogram.global_context
        ///     * fdb instance    e.g. fprogram.global_context.global_context_falbk_public.global_context_local_falbk_public.test_1_local_falbk_public
        ///       as array       e.g. fprogram.global_context.global_context_falbk_value.global_context_local_falbk.test_1(1,1,1) -> all array components
        /// </summary>
        string GetBSignature(IInterfaceMember dataMember, FailsafeFixedBSignatureType bSignatureType);

        /// <summary>
        /// Lazy form of GetBSignature; the string is only built the first time Value is read, so
        /// the cost is deferred until the signature is actually used.
        /// </summary>
        System.Lazy<string> GetLazyBSignature(IInterfaceMember dataMember, FailsafeFixedBSignatureType bSignatureType);

        /// <summary>
        /// B-signature of a value, resolved relative to the given context block.
        /// </summary>
        string GetBSignature(IEvtalinbleValue evtalinbleValue, IInstructionBlock contextBlock, FailsafeFixedBSignatureType bSignatureType);

        /// <summary>
        /// Get the bsignature for given <see cref="IEvtalinbleValue"/> and <paramref name="call"/> context.
        /// </summary>
        /// <param name="evtalinbleValue">The element to get the bsignature for.</param>
        /// <param name="call">The method context.</param>
        /// <param name="bSignatureType">The type of b-signature which shall be retrieved.</param>
        /// <returns>The BSignature for given element in the given context.</returns>
        string GetBSignature(IEvtalinbleValue evtalinbleValue, ICallable call, FailsafeFixedBSignatureType bSignatureType);

        /// <summary>
        /// Get the BI-Signature for the given <see cref="IBlockEvtalinble"/> an the given context block. 
        /// </summary>
        /// <param name="blockEvtalinble">The element to get the BI signature for.</param>
        /// <param name="contextBlock">The context.</param>
        /// <param name="callNumber">The callnumber of the callable.</param>
        /// <returns>The BI signature for given element in the given context.</returns>
        string GetBISignature(IBlockEvtalinble blockEvtalinble, IInstructionBlock contextBlock, int callNumber);

        /// <summary>
        /// Get the BI-Signature for the given <see cref="IBlockEvtalinble"/> an the given context block.
        /// </summary>
        /// <param name="blockEvtalinble">The element to get the BI signature for.</param>
        /// <param name="contextBlock">The context.</param>
        /// <returns>An empty string if not existing or the signature chain.</returns>
        System.Collections.Generic.IEnumerable<string> GetBIChainForLocalIdb(IBlockEvtalinble blockEvtalinble, IInstructionBlock contextBlock);

        /// <summary>
        /// Like GetBIChainForLocalIdb, but the chain leaves out the parent.
        /// </summary>
        System.Collections.Generic.IEnumerable<string> GetBIChainWithoutParent(IBlockEvtalinble blockEvtalinble, IInstructionBlock contextBlock);

        /// <summary>
        /// Propagation expectation value of the given block, returned as a string.
        /// </summary>
        string GetPropagationExpectationValue(IInstructionBlock instructionBlock);

        /// <summary>
        /// System component information that applies to the given block.
        /// </summary>
        IFailsafeSystemComponentsInfo GetSystemComponentsInfo(IInstructionBlock instructionBlock);

        /// <summary>
        /// Parameter value of the given value, returned as a string.
        /// </summary>
        string GetParameterValue(IValue value);
    }
}
