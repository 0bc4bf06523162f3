/*
 * Reference to a callee or instance that pairs each of its three read properties with an Add
 * method for the same value.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface
{
    internal interface IExchangeCallTypeReferenceUserBlockConverter
    {
        int Uid { get; }

        int RefId { get; }

        string DisplayName { get; }

        bool AddUid(int uid);

        bool AddIdentRefId(int refId);

        bool AddDisplayName(string displayString);
    }
}
