/*
 * Supplies the Regex base class with a new GermanGraphOperationPartRunner61 each time one is
 * requested, and that runner performs the actual matching.
 */
namespace Siemens.Welrator.PlcLanguages
{
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Runtime.Versioning;
    using System.Text.RegularExpressions;

    internal class GermanGraphOperationPartFactory61 : RegexRunnerFactory
    {
        protected override RegexRunner CreateInstance()
        {
            return new GermanGraphOperationPartRunner61();
        }
    }
}
