using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Implementation;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.ErrorHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Interface;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM
{
    /// <summary>
    /// Second validation stage. It sees both the generated statement and the data it came from, so
    /// it can catch mismatches a check on the data alone cannot. Pass the converter that was used
    /// during generation, so operand strings are compared in the same software format.
    /// </summary>
    interface IPostGenerationValidator
    {
        /// <summary>
        /// Validate the IEOMSTLStatement in combination with generated statement
        /// data before the item is written to the XmlWriter in the statement generator.
        /// </summary>
        /// <param name="generatedStatement">IEOMSTLStatement object created while converting the
        /// statement data at first into a obj string and than into a
        /// unclosed xml string.</param>
        /// <param name="statementData">IStatementDataEOM object created from openness and that
        /// should be converted from xml.</param>
        /// <param name="errorLogger">Instance of a IErrorLoggerEOM.
        /// This parameter will be used for generating error messages.</param>
        /// <param name="operandTypeConverter">Instance of an operand type converter that
        /// was used for transforming operand strings to operand strings in software format.</param>
        /// <returns>Returns true if the element is valid, false
        /// otherwise(in this case the error logger is used to describe the
        /// current error).</returns>
        bool Validate(IEOMSTLStatement generatedStatement, IStatementDataEOM statementData, IErrorLoggerEOM errorLogger, OperandStringToOperandSoftwareTypeEOM operandTypeConverter);
    }
}
