/*
 * Sets this regex runner's start-position check and its initial backtracking capacity.
 */
using System.Text.RegularExpressions;
namespace Siemens.Welrator.PlcLanguages
{
	internal partial class InternationalGraphOperand1PartRunner64 : RegexRunner
	{
		protected override bool FindFirstChar()
		{
			// Never rules out a position early, so the engine attempts a full match at each one.
			return true;
		}
		protected override void InitTrackCount()
		{
			this.runtrackcount = 5107;
		}
	}
}
