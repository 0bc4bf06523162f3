/*
 * Defines a regex runner and the factory the .NET regex engine calls to create it.
 */
namespace Siemens.Welrator.PlcLanguages
{
    using System.Text.RegularExpressions;

    internal partial class GermanGraphOperand1PartRunner63 : RegexRunner
    {
        protected override bool FindFirstChar()
        {
            // Returning true lets a match be tried at every start position without skipping ahead.
            return true;
        }

        protected override void InitTrackCount()
        {
            // Sets the count the base runner uses to size its backtracking storage.
            this.runtrackcount = 0x13f3;
        }
    }

    internal class GermanGraphOperand1PartFactory63 : RegexRunnerFactory
    {
        protected override RegexRunner CreateInstance()
        {
            return new GermanGraphOperand1PartRunner63();
        }
    }

}
