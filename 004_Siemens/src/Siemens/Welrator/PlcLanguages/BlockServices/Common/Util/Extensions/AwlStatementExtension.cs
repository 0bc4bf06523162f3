using System.Text;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockServices.Common.Util.Extensions
{
    /// <summary>
    /// Provides extension methods for the <see cref="IAwlStatement"/>-interface.
    /// </summary>
    internal static class AwlStatementExtension
    {
        /// <summary>
        /// Returns the string representation of the statement.
        /// </summary>
        public static string GetStatementString(this IAwlStatement awlStatement)
        {
            var content = new StringBuilder();
            awlStatement.GetSyntacticalStatementLine(content, true, Automation.DomainModel.Mnemonic.Siemens);
            return content.ToString();
        }

        /// <summary>
        /// Is it a code relevant statement? (=does it do anything)
        /// </summary>
        /// <param name="awlStatement">The statement to check</param>
        /// <returns>True if it is a code relevant statement, false if not.</returns>
        public static bool IsCodeRelevant(this IAwlStatement awlStatement)
        {
            // OLDTDB and NAME statements are treated as non-code; every other operation counts as
            // relevant.
            return (awlStatement.Operation != AwlOperator.OLDTDB && awlStatement.Operation != AwlOperator.NAME);
        }

        /// <summary>
        /// Is it a call statement?
        /// </summary>
        /// <returns>True if it is a call statement, false if not.</returns>
        public static bool IsCall(this IAwlStatement awlStatement)
        {
            // UC, CC and CALL count as calls; the other operations, including CDB, CAR and
            // PROGRAM, do not.
            return (awlStatement.Operation == AwlOperator.UC ||
                awlStatement.Operation == AwlOperator.CC ||
                awlStatement.Operation == AwlOperator.CALL);
        }

        /// <summary>
        /// Is it a CDB statement? 
        /// </summary>
        /// <returns>True if it is a CDB statement, false if not.</returns>
        public static bool IsCDB(this IAwlStatement awlStatement)
        {
            return (awlStatement.Operation == AwlOperator.CDB);
        }

        /// <summary>
        /// Is it a CAR statement? 
        /// </summary>
        /// <returns>True if it is a CAR statement, false if not.</returns>
        public static bool IsCAR(this IAwlStatement awlStatement)
        {
            return (awlStatement.Operation == AwlOperator.CAR);
        }

        /// <summary>
        /// Is it a CAC statement? 
        /// </summary>
        /// <returns>True if it is a CAC statement, false if not.</returns>
        public static bool IsCAC(this IAwlStatement awlStatement)
        {
            // The check looks for the PROGRAM operator, not an operator named CAC.
            return (awlStatement.Operation == AwlOperator.PROGRAM);
        }
    }
}
