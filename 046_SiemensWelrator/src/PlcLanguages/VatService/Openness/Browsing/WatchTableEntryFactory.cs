/*
 * Chooses the browsable wrapper for a variable table line by looking at its comment flag.
 */
using Siemens.Automation.Basics.Browsing;

using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing
{
	internal class WatchTableEntryFactory : ITableEntryFactory
	{
		public IBrowsable Create(IVarLineInternal line,IOpnsBrowsableVarTable parent)
		{
			// Comment lines become TableCommentEntry objects and every other line becomes a
			// WatchTableEntry, each with the given parent.
			if (line.IsCommentLine)
			{
				return new TableCommentEntry(line, parent);
			}
			else
			{
				return new WatchTableEntry(line, parent);
			}
		}
	}
}
