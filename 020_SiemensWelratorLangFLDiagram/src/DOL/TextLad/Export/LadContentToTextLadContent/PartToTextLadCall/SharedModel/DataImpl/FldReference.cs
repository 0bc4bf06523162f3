/*
 * Holds the UId and text operand of one reference. Two Add methods fill these values, and the
 * exchange, data and output interfaces all return this same object. Purge has nothing to release
 * and only reports success.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeImpl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.SharedModel.DataImpl
{
    internal class FldReference: IExchangePartToTextLadCallReference, IReferenceData, IPurgeData, 
        IPartFldElement<IExchangePartToTextLadCallReference, IReferenceData>, IReferenceOutput
    {
        #region Private Fields

        private readonly IPartFldElementServices m_Services;

        #endregion

        #region Properties

        public int? UId { get; private set; }
        public string TextLadOperand { get; private set; }
        /// <summary>
        /// Both element views return this instance itself.
        /// </summary>
        IExchangePartToTextLadCallReference IPartFldElement<IExchangePartToTextLadCallReference, IReferenceData>.Exchange => this;
        IReferenceData IPartFldElement<IExchangePartToTextLadCallReference, IReferenceData>.Access => this;

        #endregion

        #region Constructors & Overrides
        public FldReference(IPartFldElementServices services)
        {
            this.m_Services = services;
        }

        /// <summary>
        /// Overwrites any earlier UId and always returns true.
        /// </summary>
        public bool AddUId(int uId)
        {
            this.UId = uId;
            return true;
        }

        /// <summary>
        /// Only null is refused, returning false without logging anything; an empty string is
        /// stored.
        /// </summary>
        public bool AddTextLadOperand(string textLadOperand)
        {
            if (textLadOperand == null) return false;
            this.TextLadOperand = textLadOperand;
            return true;
        }

        public bool Purge()
        {
            return true;
        }

        #endregion
    }
}
