/*
 * Hands out builders for the member attributes and interface members of a given block logic
 * object, plus the attribute ordering used when those builders write attribute lists.
 */
using Siemens.Welrator.Lang.Blocks.Documents.DOL;
using Siemens.Welrator.PlcLanguages.BlockLogic;
namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    internal interface ISplDocumentFactory
    {
        IMemberAttributeContentBuilder GetMemberAttributeBuilder(IIECPLObject businessLogicObject);
        ISplInterfaceMemberContentBuilder GetSplInterfaceMemberContentBuilder(IIECPLObject businessLogicObject);

        /// <summary>Writes attribute lists in ascending order of their keys.</summary>
        IAttributeOrder AttributeOrder { get; }
    }
}
