using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.ErrorHandling;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM
{
    /// <summary>
    /// First validation stage. It sees only the source statement data, so checks that need the
    /// generated statement belong in IPostGenerationValidator. Return false only after logging the
    /// reason.
    /// </summary>
    interface IPreGenerationValidator
    {
        /// <summary>
        /// Validate the IStatementDataEOM. This validator should be called
        /// before IEOMSTLStatement has been generated. The post validator should
        /// be used after the IEOMSTLStatement has been generated.
        /// </summary>
        /// <param name="statementToValidate">IStatementDataEOM object to check whether
        /// it's valid or not.</param>
        /// <param name="errorLogger">Instance of a IErrorLoggerEOM.
        /// This parameter will be used for generating error messages.</param>  
        /// <returns>Returns true if the element is valid, false
        /// otherwise(in this case the errorLogger is used to describe the
        /// current error).</returns>
        bool Validate(IStatementDataEOM statementToValidate, IErrorLoggerEOM errorLogger);
    }
}
