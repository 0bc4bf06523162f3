/*
 * Adds three things to a block info accessor: local block template data, the direction type of the
 * cover block and the cover block's identifier name as a string.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.BlockTemplateDatas;

namespace Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature
{
    internal interface IBaseOpcUaCoverBlockInfoAccessor : IBlockInfoAccessor
    {
        IBlockTemplateData LocalTemplateData { get; }
        DirectionType GetDirectionType();
        string GetIdentifierName();
    }
}
