/*
 * Collects an instruction part's data through Add methods from an exchange-side builder, and the
 * same object is then read through the data and output interfaces. The id and the EN/ENO flags are
 * nullable, so a reader can tell a value that was never supplied from one set to false or 0.
 * AddInstanceReference returns a new reference object for the caller to fill.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeImpl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.SharedModel.DataImpl
{
    internal class FldInstructionPart : FldPart, IExchangePartToTextLadCallInstructionPart, IInstructionCallPartData, IPartFldElement<IExchangePartToTextLadCallInstructionPart, IInstructionCallPartData>, IInstructionCallPartOutput
    {
        public ICallTypeReferenceData InstanceReferenceData { get; private set; }

        /// <summary>
        /// Works because AddInstanceReference only stores FldCallTypeReference; with no instance
        /// reference added, this yields null.
        /// </summary>
        ICallTypeReferenceOutput IInstructionCallPartOutput.InstanceReferenceData => (ICallTypeReferenceOutput)InstanceReferenceData;

        /// <summary>
        /// Stays null until AddInstructionIdentRefId runs; after AddInstructionIdentRefId(0) it
        /// reads 0, not null.
        /// </summary>
        public int? InstructionIdentRefId { get; private set; }

        public bool? IsEnPinDisplayed { get; private set; }

        public bool? IsEnoPinDisplayed { get; private set; }

        public FldInstructionPart(IPartFldElementServices services) : base(services)
        {
        }

        /// <summary>
        /// Each call replaces the stored reference, so only the object returned by the latest call
        /// is exposed.
        /// </summary>
        public IExchangePartToTextLadCallCallTypeReference AddInstanceReference()
        {
            var instrctionCallTypeReference = new FldCallTypeReference();
            InstanceReferenceData = instrctionCallTypeReference;
            return instrctionCallTypeReference;
        }

        public bool AddInstructionIdentRefId(int refId)
        {
            InstructionIdentRefId = refId;
            return true;
        }

        /// <summary>
        /// AddEn(false) leaves IsEnPinDisplayed false rather than null, recording that the EN pin
        /// is explicitly hidden.
        /// </summary>
        public bool AddEn(bool isEnPinDisplayed)
        {
            IsEnPinDisplayed = isEnPinDisplayed;
            return true;
        }

        public bool AddEno(bool isEnoPinDisplayed)
        {
            IsEnoPinDisplayed = isEnoPinDisplayed;
            return true;
        }

        /// <summary>
        /// Both views return this object, so data written through Exchange is immediately visible
        /// through Access.
        /// </summary>
        IExchangePartToTextLadCallInstructionPart IPartFldElement<IExchangePartToTextLadCallInstructionPart, IInstructionCallPartData>.Exchange => this;

        IInstructionCallPartData IPartFldElement<IExchangePartToTextLadCallInstructionPart, IInstructionCallPartData>.Access => this;
    }
}
