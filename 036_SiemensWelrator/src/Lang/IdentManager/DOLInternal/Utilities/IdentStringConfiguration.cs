/*
 * Immutable pair of flags set only in a constructor. The parameterless constructor enables
 * expression string replacement and disables alternate literal constant stringification; the other
 * constructor takes both flags, and the second defaults to false.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities
{
    public class IdentStringConfiguration
    {
        public bool ReplaceExpressionString { get; }

        public bool AlternateLiteralConstantStringification { get; }

        public IdentStringConfiguration()
        {
            this.ReplaceExpressionString = true;
            this.AlternateLiteralConstantStringification = false;
        }

        public IdentStringConfiguration(bool replaceExpressionString, bool alternateLiteralConstantStringification = false)
        {
            this.ReplaceExpressionString = replaceExpressionString;
            this.AlternateLiteralConstantStringification = alternateLiteralConstantStringification;
        }
    }
}
