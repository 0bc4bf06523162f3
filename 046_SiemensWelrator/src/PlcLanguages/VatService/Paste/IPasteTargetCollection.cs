/*
 * Declares what a paste target offers: checking an insert position, creating a new line at a
 * position, and inserting a given line.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Paste
{
	internal interface IPasteTargetCollection
	{
		int VerifyInsertPosition(int insPos);
		IVarLine InsertNewVarLineAt(int lineNumber);
		void InsertVarLineAt(IVarLine newLine, int currInsertPos);
	}
}
