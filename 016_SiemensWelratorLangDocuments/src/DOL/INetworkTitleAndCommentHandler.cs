/*
 * Contract that sets a network's title and comment from network information and multilingual
 * texts; IImportFactory builds it for one compile unit, logger and resource path.
 */
namespace Siemens.Welrator.Lang.Documents.DOL
{
    using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;
    using Siemens.Welrator.Lang.DBE;

    internal interface INetworkTitleAndCommentHandler
    {
        bool SetNetworkTitleAndComment(INetworkInformation networkInformation, MultiLingualTexts multiLingualTexts);
    }
}
