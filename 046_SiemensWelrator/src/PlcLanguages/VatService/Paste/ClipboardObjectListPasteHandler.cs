/*
 * Routes a list of clipboard objects to the handler for each format: core objects go to one
 * handler, and generic formattable items typed CF_VAT, CF_TAGS or CF_TEXT go to three others.
 * CanPaste asks each matching handler and returns true as soon as any one accepts, while CF_VAT
 * data is gathered and checked as one batch. Paste normalizes the position and groups the objects
 * into adapters. It then pastes them in a fixed order, so each group starts right after the lines
 * the previous groups inserted. Unrecognized objects are ignored by CanPaste but make Paste throw
 * before any line is inserted.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.VatService.Paste
{
	internal class ClipboardObjectListPasteHandler : IPasteHandler<ITargetClipboardObjectList>
	{
		private IPasteHandler<string> m_cfTagHandler;
		private IPasteHandler<string> m_cfTextHandler;
		private IPasteHandler<IEnumerable<string>> m_cfVatHandler;
		private IPasteHandler<ICoreObject> m_eamtzHandler;
		private IPasteTargetCollection m_targetCollection;

		public ClipboardObjectListPasteHandler(
			IPasteHandler<ICoreObject> eamtzHandler,
			IPasteHandler<string> cfTagHandler,
			IPasteHandler<string> cfTextHandler,
			IPasteHandler<IEnumerable<string>> cfVatHandler, 
            IPasteTargetCollection targetCollection)
		{
			if (eamtzHandler == null)
			{
				throw new ArgumentNullException("eamtzHandler");
			}
			if (cfTagHandler == null)
			{
				throw new ArgumentNullException("cfTagHandler");
			}
			if (cfTextHandler == null)
			{
				throw new ArgumentNullException("cfTextHandler");
			}
			if (cfVatHandler == null)
			{
				throw new ArgumentNullException("cfVatHandler");
			}
            if (targetCollection == null)
            {
                throw new ArgumentNullException("targetCollection");
            }

			m_eamtzHandler = eamtzHandler;
			m_cfTagHandler = cfTagHandler;
			m_cfTextHandler = cfTextHandler;
			m_cfVatHandler = cfVatHandler;
            m_targetCollection = targetCollection;
		}

        /// <summary>
        /// Returns false for a null list and for a list where no object is accepted. Objects of
        /// other types, and formattable items with any other format name, are silently skipped here
        /// rather than rejected.
        /// </summary>
        public bool CanPaste(ITargetClipboardObjectList clipboardObjects, int pastePosition)
        {
            if (clipboardObjects == null)
            {
                return false;
            }

            bool canPaste = false;

            // CF_VAT strings are collected instead of being checked one by one, so the VAT handler
            // judges all of them together in a single call after the loop.
            List<string> cfVats = new List<string>();

            for (int iobj = 0; iobj < clipboardObjects.Count; iobj++)
            {
                var clio = clipboardObjects[iobj].RealObject as ICoreObject;
                if (clio != null)
                {
                    // The OR keeps the result true once any handler has accepted, but the loop
                    // still visits the remaining objects, so every handler's CanPaste runs.
                    canPaste |= m_eamtzHandler.CanPaste(clio, pastePosition);
                }
                else
                {
                    var clgf = clipboardObjects[iobj].RealObject as GenericClipboardFormattable;
                    if (clgf != null)
                    {
                        if (clgf.Type == "CF_VAT")
                        {
                            cfVats.Add(clgf.Data);
                        }
                        else if (clgf.Type == "CF_TAGS")
                        {
                            canPaste |= m_cfTagHandler.CanPaste(clgf.Data, pastePosition);
                        }
                        else if (clgf.Type == "CF_TEXT")
                        {
                            canPaste |= m_cfTextHandler.CanPaste(clgf.Data, pastePosition);
                        }
                    }
                }
            }

            // The VAT handler is consulted only when at least one CF_VAT item was found.
            if (cfVats.Count != 0)
            {
                canPaste |= m_cfVatHandler.CanPaste(cfVats, pastePosition);
            }
            
            return canPaste;
        }

        public IList<IVarLine> Paste(ITargetClipboardObjectList clipboardObjects, int pastePosition)
        {
            // The target collection adjusts the requested position once, and every later offset is
            // added to this adjusted value.
            pastePosition = m_targetCollection.VerifyInsertPosition(pastePosition);

			if (clipboardObjects == null)
			{
				throw new ArgumentNullException("clipboardObjects");
			}

            // The capacity is only a starting size, because one clipboard object can yield zero,
            // one or many lines.
            List<IVarLine> result = new List<IVarLine>(clipboardObjects.Count);

			IList<IPasteAdapter> pasteAdapters = this.CollectPastings(clipboardObjects);

            foreach (var pasteAdapter in pasteAdapters)
            {
                // Each adapter starts right after the lines already inserted: with a position of 5
                // and 3 lines from the first adapter, the second starts at 8.
                var nextPastePosition = pastePosition + result.Count;
                var variablenlines = pasteAdapter.Paste(nextPastePosition);
                result.AddRange(variablenlines);
            }

            return result;
        }

        /// <summary>
        /// Sorts every object into the adapter for its kind and throws NotSupportedPasteException
        /// for an unknown format or object type. Because this runs before any adapter pastes, such
        /// a list inserts nothing.
        /// </summary>
        private IList<IPasteAdapter> CollectPastings(ITargetClipboardObjectList clipboardObjects)
        {
            var eamtzAdapter = new PasteAdapter<ICoreObject>(m_eamtzHandler);
            var cfVatAdapter = new CfVatAdapter(m_cfVatHandler);
            var cfTagAdapter = new PasteAdapter<string>(m_cfTagHandler);
            var cfTextAdapter = new PasteAdapter<string>(m_cfTextHandler);

			for (int iobj = 0; iobj < clipboardObjects.Count; iobj++)
			{
				object realObject = clipboardObjects[iobj].RealObject;

                // The core object test comes first, so an object that matched both checks would go
                // to the core object adapter.
                if (realObject is ICoreObject)
                {
                    var objectToPaste = (ICoreObject)realObject;
                    eamtzAdapter.Add(objectToPaste);
                }
                else if (realObject is GenericClipboardFormattable)
                {
                    var clgf = (GenericClipboardFormattable)realObject;
                    if (clgf.Type == "CF_VAT")
                    {
                        cfVatAdapter.Add(clgf.Data);
                    }
                    else if (clgf.Type == "CF_TAGS")
                    {
                        cfTagAdapter.Add(clgf.Data);
                    }
                    else if (clgf.Type == "CF_TEXT")
                    {
                        cfTextAdapter.Add(clgf.Data);
                    }
                    else
                    {
                        throw new NotSupportedPasteException("The GenericClipboardFormattable contains an unknown format type : "
                            + clgf.Type);
                    }
                }
                else
                {
                    throw new NotSupportedPasteException("Pasting objects with the object type " + realObject.GetType().Name
                        + " is not supported by the Watch/Force table.");
                }
			}

            // This order, not the clipboard order, decides the order of the pasted lines: core
            // objects, then tags, then text, then VAT. All four adapters are returned even when
            // they are empty.
            var result = new List<IPasteAdapter>();
            result.Add(eamtzAdapter);
            result.Add(cfTagAdapter);

            result.Add(cfTextAdapter);
            result.Add(cfVatAdapter);

            return result;
        }

        /// <summary>
        /// Keeps objects of one kind and pastes them one by one, each at the position after the
        /// lines produced so far by this adapter.
        /// </summary>
        private class PasteAdapter<T> : IPasteAdapter
        {
            private IPasteHandler<T> m_pasteHandler;
            private List<T> m_pastedObjects;

            public PasteAdapter(IPasteHandler<T> handler)
            {
                m_pasteHandler = handler;
                m_pastedObjects = new List<T>();
            }

            public void Add(T objectToPaste)
            {
                m_pastedObjects.Add(objectToPaste);
            }

            public virtual IList<IVarLine> Paste(int pastePosition)
            {
                var result = new List<IVarLine>();

                foreach (T pastedObject in m_pastedObjects)
                {
                    // For example, at position 10 a first object yielding 2 lines puts the second
                    // object at 12.
                    var lines = m_pasteHandler.Paste(pastedObject, result.Count + pastePosition);
                    result.AddRange(lines);
                }

                return result;
            }
        }

        /// <summary>
        /// Unlike PasteAdapter, this adapter hands all collected CF_VAT strings to its handler in
        /// one call, so they are converted and pasted as a single batch.
        /// </summary>
        private class CfVatAdapter : IPasteAdapter
        {
            private IPasteHandler<IEnumerable<string>> m_pasteHandler;
            protected List<string> m_pastedObjects;

            public CfVatAdapter(IPasteHandler<IEnumerable<string>> handler)
            {
                m_pasteHandler = handler;
                m_pastedObjects = new List<string>();
            }

            public void Add(string objectToPaste)
            {
                m_pastedObjects.Add(objectToPaste);
            }

            public virtual IList<IVarLine> Paste(int pastePosition)
            {
                return m_pasteHandler.Paste(m_pastedObjects, pastePosition);
            }
        }

        /// <summary>
        /// This shared interface lets Paste drive both adapter kinds with nothing more than a start
        /// position.
        /// </summary>
        private interface IPasteAdapter
        {
            IList<IVarLine> Paste(int pastePosition);
        }
	}
}
