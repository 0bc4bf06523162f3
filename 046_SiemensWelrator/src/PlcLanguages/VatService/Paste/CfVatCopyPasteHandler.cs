using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.PlcLanguages.VatService.Paste
{
	/// <summary>
	/// This class is responsible for the functionality of pasting process data.
	/// </summary>
	internal class CfVatCopyPasteHandler :
        IPasteHandler<IEnumerable<string>>,
        IPasteHandler<string>
    {
        /// <summary>
		/// Initializes an instance of the <see cref="CfVatCopyPasteHandler"/> class.
		/// </summary>
		/// <param name="targetStorage">The target collection where the line is pasted into.</param>
        /// <param name="storagePasteHandler">IVarLineStorage Paste Handler.</param>
        public CfVatCopyPasteHandler(IVarTableStorage targetStorage, IPasteHandler<IList<IVarLineStorage>> storagePasteHandler)
		{
			if (targetStorage == null)
			{
				throw new ArgumentNullException("targetStorage");
			}
            if (storagePasteHandler == null)
            {
                throw new ArgumentNullException("storagePasteHandler");
            }
            m_targetStorage = targetStorage;
            m_storagePasteHandler = storagePasteHandler;
		}

		/// <summary>
		/// Determines whether the specified xml string can be pasted.
		/// </summary>
		/// <param name="xmlString">Xml string to be pasted.</param>
		/// <param name="pastePosition">The paste position.</param>
		/// <returns>
		///     <c>true</c> if the specified XML string can be pasted; otherwise, <c>false</c>.
		/// </returns>
        public bool CanPaste(string xmlString, int pastePosition)
        {
            return this.CanPaste(new[] { xmlString }, pastePosition);
        }

        /// <summary>
        /// Determines whether the specified xml string collection can be pasted.
        /// </summary>
        /// <param name="xmlStrings">Xml string collection to be pasted.</param>
        /// <param name="pastePosition">The paste position.</param>
        /// <returns>
        ///     <c>true</c> if the specified xml string collection can be pasted; otherwise, <c>false</c>.
        /// </returns>
        public bool CanPaste(IEnumerable<string> xmlStrings, int pastePosition)
        {
            IList<IVarLineStorage> lineStorages;
            return CheckAndConvertToLineStorages(xmlStrings, pastePosition, out lineStorages);
        }

        private bool CheckAndConvertToLineStorages(IEnumerable<string> xmlStrings, int pastePosition, out IList<IVarLineStorage> lineStorages)
        {
            // One blank or whitespace-only entry rejects the whole batch. Throws if xmlStrings
            // itself is null.
            if (xmlStrings.Any(string.IsNullOrWhiteSpace))
            {
                lineStorages = null;
                return false;
            }

            var allStorages = new List<IVarLineStorage>();
            foreach (var xmlString in xmlStrings)
            {
                // CanPaste fully deserializes every string, so checking costs as much as the real
                // paste. Malformed XML throws instead of returning false.
                allStorages.AddRange(DeserializeCfVat(xmlString));
            }
            lineStorages = allStorages;

            return m_storagePasteHandler.CanPaste(lineStorages, pastePosition);
        }

		/// <summary>
		/// Pastes the specified xml string.
		/// </summary>
		/// <param name="xmlString">Xml string to be pasted.</param>
		/// <param name="pastePosition">The paste position.</param>
		/// <returns>
		/// A list of the created <see cref="IVarLine"/>s.
		/// </returns>
        public IList<IVarLine> Paste(string xmlString, int pastePosition)
        {
            return this.Paste(new[] { xmlString }, pastePosition);
        }

        /// <summary>
        /// Pastes the specified xml string collection.
        /// </summary>
        /// <param name="xmlStrings">Xml string collection to be pasted.</param>
        /// <param name="pastePosition">The paste position.</param>
        /// <returns>
        /// A list of the created <see cref="IVarLine"/>s.
        /// </returns>
        public IList<IVarLine> Paste(IEnumerable<string> xmlStrings, int pastePosition)
        {
            IList<IVarLineStorage> lineStorages;
            // Deserializes again here; the storages from CanPaste are not kept.
            if (!CheckAndConvertToLineStorages(xmlStrings, pastePosition, out lineStorages))
            {
                return new List<IVarLine>(0);
            }

            var result = m_storagePasteHandler.Paste(lineStorages, pastePosition);

            return result;
        }

		/// <summary>
		/// Deserialize CF_VAT to <see cref="IVarLineStorage"/>.
		/// </summary>
		/// <param name="xmlString">Xml string to be pasted.</param>
		/// <returns></returns>
        private IList<IVarLineStorage> DeserializeCfVat(string xmlString)
        {
            IList<IVarLineStorage> linesStorages;
            using (StringReader stringReader = new StringReader(xmlString))
            {
                using (XmlReader xmlReader = XmlReader.Create(stringReader))
                {
                    // Comments follow the items in the same XML stream, so the item read must come
                    // before the comment read.
                    linesStorages = VarItemXmlProcessing.ReadXmlItems(xmlReader, null, delegate()
                    {
                        return m_targetStorage;
                    }, null);

                    IDictionary<int, ICoreTextDataAccess> commentAttributes = 
                        VarItemXmlProcessing.ReadXmlComments(xmlReader, delegate()
                        {
                            return VatCommentFactory.CreateCommentAttribute(m_targetStorage.CoreObject.Context, false);
                        });

                    foreach (IVarLineStorage storage in linesStorages)
                    {
                        ICoreTextDataAccess commentText;
                        // Comments are joined to lines by UId. A line with no matching entry keeps
                        // its own comment.
                        if (commentAttributes.TryGetValue(storage.UId, out commentText))
                        {
                            storage.Comment = commentText;
                        }
                    }
                }
            }

            return linesStorages;
        }

        private IVarTableStorage m_targetStorage;
        private IPasteHandler<IList<IVarLineStorage>> m_storagePasteHandler;
    }
}
