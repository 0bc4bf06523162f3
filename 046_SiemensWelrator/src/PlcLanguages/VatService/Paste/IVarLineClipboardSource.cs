/*
 * Describes one line as a clipboard source: its storage, whether copy and cut are allowed, and two
 * methods that receive caller-supplied collections for its comments and reference ids.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.VatService.Paste
{
	internal interface IVarLineClipboardSource
	{
		IVarLineStorage Storage { get; }
		bool CanCopy { get; }
		bool CanCut { get; }
		void ProvideComment(IDictionary<int, ICoreTextDataAccess> comments);
		void ProvideRefId(IList<int> refIds);
	}
}
