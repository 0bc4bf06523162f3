using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.Translation;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.VatService.Paste
{
	/// <summary>
	/// This class is responsible for the functionality of pasting the clipboard format CF_TEXT.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	internal class CfTextCopyPasteHandler : IPasteHandler<string>
	{
		/// <summary>
		/// Initializes an instance of the <see cref="CfTextCopyPasteHandler"/> class.
		/// </summary>
		/// <param name="targetCollection">The collection where the item is pasted into.</param>
		public CfTextCopyPasteHandler(IPasteTargetCollection targetCollection)
		{
			if (targetCollection == null)
			{
				throw new ArgumentNullException("targetCollection");
			}
			m_targetCollection = targetCollection;
		}

		/// <summary>
		/// Determines whether the specified PasteObject can be pasted.
		/// </summary>
		/// <param name="pasteObject">PasteObject.</param>
		/// <param name="pastePosition">The paste position.</param>
		/// <returns>
		///     <c>true</c> if the specified PasteObject can be pasted; otherwise, <c>false</c>.
		/// </returns>
        public bool CanPaste(string pasteObject, int pastePosition)
        {
            // Any non-empty text is accepted; the address string is only checked after the line
            // exists.
            return (!string.IsNullOrEmpty(pasteObject));
        }

		/// <summary>
		/// Pastes the specified PasteObject as new <see cref="IVarLine"/>.
		/// </summary>
		/// <param name="pasteObject">PasteObject.</param>
		/// <param name="pastePosition">The paste position.</param>
		/// <returns>
		/// A list of the created <see cref="IVarLine"/>s.
		/// </returns>
        public IList<IVarLine> Paste(string pasteObject, int pastePosition)
        {
            if (!CanPaste(pasteObject, pastePosition))
            {
                return new List<IVarLine>(0);
            }
            pastePosition = m_targetCollection.VerifyInsertPosition(pastePosition);

            // Creates exactly one line for the whole text, whatever it contains.
            VarLine varLine = (VarLine)m_targetCollection.InsertNewVarLineAt(pastePosition);
            varLine.Address.SetAddressString(pasteObject);
            varLine.VarLineView.DoUpdatedLineChange();

            return new List<IVarLine>(1) { varLine };
        }

		private IPasteTargetCollection m_targetCollection;
	}
}
