/*
 * Copies the part conversion's output model into the exchange converters of the CREF to TextLad
 * call stage. There is one method per element kind: call parts, instruction parts, type
 * references, references, wires and TextLad call parts. Each method reads a source typed by the
 * OutputModel data interfaces, writes it into the matching target converter, and returns a bool.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface
{
    internal interface IPartConverterOutputDistributor
    {
        bool FillCallPartOfOutputModel(ICallPartOutput sourceCallPart, 
                                       IExchangeCallPartUserBlockCallConverter 
                                       targetCallPart);
        bool FillInstructionPartOfOutputModel(IInstructionCallPartOutput sourceInstructionPart, 
                                              IExchangeInstructionPartUserBlockCallConverter
                                              targetInstructionPart);
        /// <summary>
        /// ICallTypeReferenceOutput is the type of both CalleeReferenceData and
        /// InstanceReferenceData on call part output, and of InstanceReferenceData on instruction
        /// part output, so this one method covers both reference roles despite its parameter name.
        /// </summary>
        bool FillCallTypeReferencePartConvertorOfOutputModel(ICallTypeReferenceOutput sourceCalleeReference, 
                                              IExchangeCallTypeReferenceUserBlockConverter 
                                              targetCalleeReference);
        bool FillReferenceDataOfOutputModel(IReferenceOutput sourceData, 
                                            IExchangeReferenceUserBlockCallConverter 
                                            targetData);
        bool FillWireDataOfOutputModel(IWireOutput wireOutput, 
                                       IExchangeWireUserBlockCallConverter 
                                       exchangeWireCRefConverter);
        bool FillTextLadCallPartForOutputModel(IPartToTextLadCallPart textLadCallPart, 
                                               IExchangeTextLadCallPartUserBlockCallConverter 
                                               textLadCallPartConverter);
    }
}
