/*
 * Contract for producing multilingual UI text that describes one cross-reference detail from a
 * source block, a network id, a uid and an encoded detail value.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation.DetailInformationService
{
    using Siemens.Welrator.Lang.CrossReference.DOLInternal;

    internal interface IDetailInfoProviderService
    {
        MultilingualText GetXRefDetailInfoUIText(IBlock sourceBlockBl, int netId, int uid, int encodedDetailInfo);
    }
}
