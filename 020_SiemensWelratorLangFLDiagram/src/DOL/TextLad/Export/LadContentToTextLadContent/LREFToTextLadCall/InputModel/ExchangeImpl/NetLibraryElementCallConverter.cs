/*
 * Holds the data gathered for one net during conversion: parts, wires, references, an optional
 * network label and the programming language. Each Add method asks the factory for a child
 * element, stores the child's read side in this net and returns its write side. Callers therefore
 * fill a child after it is already registered here. The same object is exposed both as the write
 * interface and as the read interface through Exchange and Access. Purge purges each part and wire
 * and then drops the lists and the label.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.LadContent.LadContentInterface.Common;
using Siemens.Welrator.Lang.FLDiagram.DOL.LadContent.LadContentInterface.OmsDataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeImpl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeImpl
{
    /// <summary>
    /// exchange data assigner grouped net data
    /// </summary>
    internal class NetLibraryElementCallConverter : IExchangeNetLibraryElementCallConvertor, 
                                                    INetLibraryElementCallData, IPurgeDataTextLad, IFldElement<IExchangeNetLibraryElementCallConvertor, INetLibraryElementCallData>
    {
        #region assigned data

        /// <summary>
        /// Instruction parts and text LAD call parts share this one list, in the order they were
        /// added.
        /// </summary>
        private IList<IPartLibraryElementCallBaseData> m_Parts = new List<IPartLibraryElementCallBaseData>();
        private IList<IWireLibraryElementCallData> m_Wires = new List<IWireLibraryElementCallData>();
        /// <summary>
        /// Holds at most one label, and each AddNetworkLabel call replaces the previous one.
        /// </summary>
        private IReferenceLibraryElementCallData m_NetworkLabel;
        private readonly ILibraryElementCallConverterFactory m_LibraryCallConverterFactory;
        private IList<IReferenceLibraryElementCallData> m_References = new List<IReferenceLibraryElementCallData>();
        private ProgrammingLanguage m_ProgrammingLanguage;

        #endregion

        #region interface INetLibraryElementCall

        /// <summary>
        /// Returns the field's list itself, so elements added later show up through this property.
        /// </summary>
        IList<IPartLibraryElementCallBaseData> INetLibraryElementCallData.Parts => m_Parts;

        IList<IWireLibraryElementCallData> INetLibraryElementCallData.Wires => m_Wires;

        IList<IReferenceLibraryElementCallData> INetLibraryElementCallData.References => m_References;

        IReferenceLibraryElementCallData INetLibraryElementCallData.NetworkLabel => m_NetworkLabel;

        ProgrammingLanguage INetLibraryElementCallData.ProgrammingLanguage => m_ProgrammingLanguage;

        /// <summary>
        /// Exchange and Access both return this instance, giving writers and readers different
        /// views of the same data.
        /// </summary>
        IExchangeNetLibraryElementCallConvertor IFldElement<IExchangeNetLibraryElementCallConvertor, INetLibraryElementCallData>.Exchange => this;

        INetLibraryElementCallData IFldElement<IExchangeNetLibraryElementCallConvertor, INetLibraryElementCallData>.Access => this;

        #endregion
        public NetLibraryElementCallConverter(LibraryElementCallConverterFactory libraryCallConverterFactory)
        {
            // Every Add method depends on the factory, so a null one is rejected at construction.
            if (libraryCallConverterFactory == null)
            {
                throw new ArgumentNullException(nameof(libraryCallConverterFactory));
            }

            this.m_LibraryCallConverterFactory = libraryCallConverterFactory;
        }

        public IExchangeInstructionPartLibraryElementCallConverter AddInstructionPart()
        {
            var part = m_LibraryCallConverterFactory.CreateInstructionPartLibraryElementCallConverter();
            m_Parts.Add(part.Access);
            return part.Exchange;
        }

        public bool AddLang(ProgrammingLanguage language)
        {
            // Only stores the language, overwriting any earlier value; it always reports success.
            m_ProgrammingLanguage = language;
            return true;
        }

        public IExchangeReferenceLibraryElementCallConverter AddNetworkLabel()
        {
            var networkLabel = m_LibraryCallConverterFactory.CreateNetworkLabelLibraryElementCallConverter();
            m_NetworkLabel = networkLabel.Access;
            return networkLabel.Exchange;
        }

        /// <summary>
        /// References get their own list, separate from parts, and any number may be added.
        /// </summary>
        public IExchangeReferenceLibraryElementCallConverter AddReference()
        {
            var reference = m_LibraryCallConverterFactory.CreateReferenceLibraryElementCallConverter();
            m_References.Add(reference.Access);
            return reference.Exchange;
        }

        public IExchangeTextLadCallPartLibraryElementCallConverter AddTextLadCallPart()
        {
            var part = m_LibraryCallConverterFactory.CreateTextLadCallPartLibraryElementCallConverter();
            m_Parts.Add(part.Access);
            return part.Exchange;
        }

        public IExchangeWireLibraryElementCallConverter AddWire()
        {
            var part = m_LibraryCallConverterFactory.CreateWireLibraryElementCallConverter();
            // Each new wire is appended to the wire list before the caller sets its data.
            m_Wires.Add(part.Access);
            return part.Exchange;
        }


        #region IPurgeDataTextLad

        /// <summary>
        /// Each part and wire is purged before the lists are dropped, with &amp;= so all of them
        /// are purged even after one fails. References and the label are only released, not purged
        /// one by one.
        /// </summary>
        bool IPurgeDataTextLad.Purge()
        {
            var result = true;
            foreach (var part in m_Parts)
            {
                result &= part.Purge();
            }

            foreach (var wire in m_Wires)
            {
                result &= wire.Purge();
            }

            m_NetworkLabel = null;
            // From here the lists are null, so the net must not receive further Add calls or be
            // read through Parts, Wires or References.
            m_Parts = null;
            m_Wires = null;
            m_References = null;
            return result;
        }
        #endregion
    }
}
