/*
 * Collects one network as it is filled in through the exchange interface: its programming
 * language, network labels, references, parts and wires. Each Add method asks the services'
 * factory for a new element, keeps the element's data view (Access) in the matching list, and
 * returns its exchange view (Exchange) so the caller can fill it in. Readers later go through the
 * same lists via IFldNet. AddLang accepts only LAD or FBD languages and logs a net error for any
 * other language. Purge empties the net so it can be reused.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeImpl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeImpl
{
    internal class FldNet :
        IFldNet,
        IPurgeData,
        IExchangePartToTextLadCallNet,
        IPartFldElement<IExchangePartToTextLadCallNet, IFldNet>
    {
        /// <summary>
        /// Supplies the element factory and the error logger; it is required, and the constructor
        /// enforces this.
        /// </summary>
        private readonly IPartFldElementServices m_Services;

        /// <summary>
        /// All four lists are created once in the constructor and exposed get-only, so callers may
        /// change their contents but cannot swap the list; Purge empties them in place.
        /// </summary>
        public IList<IReferenceData> References
        {
            get;
        }

        /// <summary>
        /// Null until AddLang runs and null again after Purge; AddLang stores the value even when
        /// it rejects the language.
        /// </summary>
        public ProgrammingLanguage? Language
        {
            get;
            private set;
        }

        public IList<IReferenceData> Labels
        {
            get;
        }

        public IList<IPartData> Parts
        {
            get;
        }

        public IList<IWireData> Wires
        {
            get;
        }

        /// <summary>
        /// Both explicit views return this same object, so one instance acts as writer through
        /// Exchange and as reader through Access.
        /// </summary>
        IExchangePartToTextLadCallNet IPartFldElement<IExchangePartToTextLadCallNet, IFldNet>.Exchange => this;

        IFldNet IPartFldElement<IExchangePartToTextLadCallNet, IFldNet>.Access => this;

        public FldNet(IPartFldElementServices services)
        {
            m_Services = services ?? throw new ArgumentNullException("services");
            Labels = new List<IReferenceData>();
            References = new List<IReferenceData>();
            Parts = new List<IPartData>();
            Wires = new List<IWireData>();
        }

        /// <summary>
        /// Assigns Language first, unconditionally, and then returns true only for any LAD or FBD
        /// variant. Any other language logs a WrongLanguage net error carrying the language text
        /// and returns false, while Language still holds the rejected value.
        /// </summary>
        public bool AddLang(ProgrammingLanguage language)
        {
            bool result = false;
            Language = language;
            if (ProgrammingLanguageFLDExtension.IsAnyLAD(language) || ProgrammingLanguageFLDExtension.IsAnyFBD(language))
            {
                result = true;
            }
            else
            {
                m_Services.ErrorLogger.FLDErrorFeedback.LogNetError(ErrorKind.WrongLanguage, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, null, null, null, null, null, "Language", language.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Network labels and references are built by the same CreateReference call and have the
        /// same types; only the target list (Labels versus References) differs.
        /// </summary>
        public IExchangePartToTextLadCallReference AddNetworkLabel()
        {
            IPartFldElement<IExchangePartToTextLadCallReference, IReferenceData> partFldElement = m_Services.Factory.CreateReference();
            Labels.Add(partFldElement.Access);
            return partFldElement.Exchange;
        }

        /// <summary>
        /// Plain parts, call parts and instruction parts all land in the one Parts list; readers
        /// tell them apart by whether an entry is an ICallPartData or an IInstructionCallPartData.
        /// </summary>
        public IExchangePartToTextLadCallPart AddPart()
        {
            IPartFldElement<IExchangePartToTextLadCallPart, IPartData> partFldElement = m_Services.Factory.CreatePart();
            Parts.Add(partFldElement.Access);
            return partFldElement.Exchange;
        }

        public IExchangePartToTextLadCallCallPart AddCallPart()
        {
            IPartFldElement<IExchangePartToTextLadCallCallPart, ICallPartData> partFldElement = m_Services.Factory.CreateCallPart();
            Parts.Add(partFldElement.Access);
            return partFldElement.Exchange;
        }

        public IExchangePartToTextLadCallInstructionPart AddInstructionPart()
        {
            IPartFldElement<IExchangePartToTextLadCallInstructionPart, IInstructionCallPartData> partFldElement = m_Services.Factory.CreateInstructionCallPart();
            Parts.Add(partFldElement.Access);
            return partFldElement.Exchange;
        }

        public IExchangePartToTextLadCallReference AddReference()
        {
            IPartFldElement<IExchangePartToTextLadCallReference, IReferenceData> partFldElement = m_Services.Factory.CreateReference();
            References.Add(partFldElement.Access);
            return partFldElement.Exchange;
        }

        public IExchangePartToTextLadCallWire AddWire()
        {
            IPartFldElement<IExchangePartToTextLadCallWire, IWireData> partFldElement = m_Services.Factory.CreateWire();
            Wires.Add(partFldElement.Access);
            return partFldElement.Exchange;
        }

        /// <summary>
        /// Clears Language, purges every child in the order labels, references, parts, wires, and
        /// then empties the lists. The &amp;= operator does not short-circuit, so every child is
        /// still purged after one fails. The result is true only if all children succeed: results
        /// true, false, true give false, and an empty net gives true.
        /// </summary>
        public bool Purge()
        {
            bool result = true;
            Language = null;
            foreach (IReferenceData label in Labels)
            {
                result &= label.Purge();
            }
            foreach (IReferenceData reference in References)
            {
                result &= reference.Purge();
            }
            foreach (IPartData part in Parts)
            {
                result &= part.Purge();
            }
            foreach (IWireData wire in Wires)
            {
                result &= wire.Purge();
            }
            // Clearing comes only after every foreach has finished; clearing a list while it is
            // being enumerated would throw and would drop children before their Purge ran.
            Labels.Clear();
            References.Clear();
            Parts.Clear();
            Wires.Clear();
            return result;
        }
    }
}
