using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees
{
    /// <summary>
    /// Factory to construct values to be assigned to different ID variables.
    /// </summary>
    internal interface IValueCreatorFactory
    {
        /// <summary>
        /// Creates a value that represents a BSignature access expression that transfers the current BSignature to
        /// the BSignature correction memory.
        /// </summary>
        /// <param name="compileInterfaceMember">The member that is accessed as a correction</param>
        /// <returns>Newly created value</returns>
        IValueCreator CreateBSigCorrStartValueCreator(ICompileInterfaceMember compileInterfaceMember);

        /// <summary>
        /// Creates a value that represents a BSignature access expression that writes only the "last" bsignature 
        /// to the BSignature correction memory.
        /// </summary>
        /// <param name="compileInterfaceMember">The member that is accessed</param>
        /// <param name="onlyBLast">Flag to specify whether correction will be done with only BLast</param>
        /// <param name="dynamize">Flag to specify whether the B-Signature will be dynamized</param>
        /// <returns>Newly created value</returns>
        IValueCreator CreateBSigCorrStartValueCreatorWithBLastOnly(ICompileInterfaceMember compileInterfaceMember,
            bool onlyBLast, bool dynamize);

        /// <summary>
        /// Creates a value that represents a BSignature access expression that writes the beamed B-signature to the
        /// BSignature correction memory.
        /// </summary>
        /// <param name="compileInterfaceMember">The member that is accessed</param>
        /// <returns>Newly created value</returns>
        IValueCreator CreateBSigCorrStartValueWithZeroBTempCreator(ICompileInterfaceMember compileInterfaceMember);

        /// <summary>
        /// Creates a value that represents a BSignature access expression that transfers the BSignature correction value
        /// to the current BSignature storage.
        /// </summary>
        /// <param name="compileInterfaceMember">The member that is accessed</param>
        /// <returns>Newly created value</returns>
        IValueCreator CreateBSigCorrEndValueCreator(ICompileInterfaceMember compileInterfaceMember);

        /// <summary>
        /// Creates a value that represents a D expression that is produced by the tracer check macro.
        /// </summary>
        /// <returns>Newly created value</returns>
        IValueCreator CreateTracerCheckValueCreator();

        /// <summary>
        /// Creates a value that represents the D expression given by the TempD variable.
        /// </summary>
        /// <returns>Newly created value</returns>
        IValueCreator CreateTempDValueCreator();

        /// <summary>
        /// Creates a value that represents the "static-temp" D expression.
        /// </summary>
        /// <returns>Newly created value</returns>
        IValueCreator CreateDStaticAndTempValueCreator();

        /// <summary>
        /// Creates a value that represents the read-access of a given global data interface variable together with its
        /// respective B-signature.
        /// </summary>
        /// <param name="globalData">The global data interface variable</param>
        /// <param name="bsignature">The B-signature to be written</param>
        IValueCreator CreateGlobalDataReadOnlyValueCreator(IEvtalinbleValue globalData, Plus.CodedProtection.BSignature.Interface.IBSignature bsignature);
    }
}
