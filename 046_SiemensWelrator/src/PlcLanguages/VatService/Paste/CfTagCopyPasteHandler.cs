using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Manager;
using Siemens.Welrator.Lang.Model.ToolConnector;
using Siemens.Welrator.Lang.Platform.Interface.Devices;
using Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.CpuDependencies;

namespace Siemens.Welrator.PlcLanguages.VatService.Paste
{
	/// <summary>
	/// This class is responsible for the functionality of pasting the clipboard format CF_TAG.
	/// </summary>
	internal class CfTagCopyPasteHandler : IPasteHandler<string>
	{
        /// <summary>
		/// Initializes an instance of the <see cref="CfTagCopyPasteHandler"/> class.
		/// </summary>
		/// <param name="targetCollection">The collection where the item is pasted into.</param>
		/// <param name="targetIdentAccess">The ident access for target operation.</param>
		public CfTagCopyPasteHandler(IPasteTargetCollection targetCollection, IIdentAccess targetIdentAccess)
		{
			if (targetCollection == null)
			{
				throw new ArgumentNullException("targetCollection");
			}
			if (targetIdentAccess == null)
			{
				throw new ArgumentNullException("targetIdentAccess");
			}
			
			m_targetCollection = targetCollection;
			m_targetIdentAccess = targetIdentAccess;
		}

		/// <summary>
		/// Determines whether the specified xml string can be pasted.
		/// </summary>
		/// <param name="identXml">ident xml string.</param>
		/// <param name="pastePosition">The paste position.</param>
		/// <returns>
		///     <c>true</c> if the specified xml string can be pasted; otherwise, <c>false</c>.
		/// </returns>
        public bool CanPaste(string identXml, int pastePosition)
        {
            // A null or empty XML never asks the ident access service.
            if (string.IsNullOrEmpty(identXml))
            {
                return false;
            }
            // Any non-zero count allows the paste. A negative count also passes here but produces
            // no lines in Paste.
            int numberOfIdents = m_targetIdentAccess.GetNumberofIdentsForXml(identXml);
            return numberOfIdents != 0;
        }

		/// <summary>
		/// Pastes the specified ident xml string.
		/// </summary>
		/// <param name="identXml">ident xml string.</param>
		/// <param name="pastePosition">The paste position.</param>
		/// <returns></returns>
        public IList<IVarLine> Paste(string identXml, int pastePosition)
        {
            if (!CanPaste(identXml, pastePosition))
            {
                return new List<IVarLine>(0);
            }

            var result = new List<IVarLine>();

            // Counts again instead of using the result from CanPaste; a count of zero or less
            // gives an empty list.
            var numberOfIdents = m_targetIdentAccess.GetNumberofIdentsForXml(identXml);
            if (numberOfIdents <= 0)
            {
                return result;
            }

            // A null result from the import gives null to the caller, not an empty list. Callers
            // that add the result to a list must allow for this.
            IList<int> createdIdentIds = m_targetIdentAccess.GetIdentsForXml(identXml, ImportExportFlags.ForceSameNameResolution);
            if (createdIdentIds == null)
            {
                return null;
            }

            pastePosition = this.m_targetCollection.VerifyInsertPosition(pastePosition);

            // Uses the actual number of created idents, which can differ from the count from the
            // XML.
            numberOfIdents = createdIdentIds.Count;
            for (int i = 0; i < numberOfIdents; i++)
            {
                // we always insert the new line after the previously inserted line.
                int currInsertPos = pastePosition;
                // -1 is passed on unchanged for every ident. Any other position grows by one for
                // each ident, so start 4 with 3 idents gives 4, 5, 6.
                if (currInsertPos != -1)
                {
                    currInsertPos += i;
                }

                IVarLine varLine = CreateVarLine(createdIdentIds[i], currInsertPos);
                result.Add(varLine);
            }

            return result; 
        }

        private IVarLine CreateVarLine(int refId, int currInsertPos)
        {
            VarLine varLine = (VarLine)m_targetCollection.InsertNewVarLineAt(currInsertPos);
            IIdent ident = m_targetIdentAccess.Get(refId);

            // Adds the new line's cross-reference location to the ident before cleaning its
            // locations.
            if (varLine.Address.XRefLocation.HasValue)
            {
                ident.AddLocation(varLine.Address.XRefLocation.Value);
            }
            ident.CleanLocations();
            // Sets the ident directly without parsing it again, then refreshes the line view.
            varLine.Address.SetIdentWithoutParsing(ident);
            varLine.VarLineView.DoUpdatedLineChange();

            return varLine;
        }


        #region members

        private IPasteTargetCollection m_targetCollection;
		private IIdentAccess m_targetIdentAccess;
        #endregion
    }
}
