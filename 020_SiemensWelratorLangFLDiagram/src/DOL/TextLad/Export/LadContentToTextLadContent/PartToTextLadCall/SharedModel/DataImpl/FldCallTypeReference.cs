/*
 * Mutable reference record of a UId, a RefId and a display name, filled through the exchange
 * interface and read through the data and output interfaces. Until set, the ids stay 0 and the
 * name stays null. Each Add method overwrites its value and returns true.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.SharedModel.DataImpl
{
    internal class FldCallTypeReference : IExchangePartToTextLadCallCallTypeReference, ICallTypeReferenceData, ICallTypeReferenceOutput
    {
        public int UId { get; private set; }
        public int RefId { get; private set; }
        public string DisplayName { get; private set; }

        public FldCallTypeReference() { }

        public bool AddUId(int uId)
        {
            UId = uId;
            return true;
        }

        /// <summary>
        /// Stored under RefId, not under a name containing IdentRefId, which is what the data and
        /// output sides read.
        /// </summary>
        public bool AddIdentRefId(int refId)
        {
            RefId = refId;
            return true;
        }

        public bool AddDisplayName(string displayString)
        {
            DisplayName = displayString;
            return true;
        }
    }
}
