/*
 * Joins the base OPC UA cover block info with general block info, and adds a way to get the
 * IFOpcUaConsumer tied to the cover.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    internal interface IOpcUaConsumerCoverBlockInfoAccessor : IBaseOpcUaCoverBlockInfoAccessor, IBlockInfoAccessor
    {
        IFOpcUaConsumer GetOpcUaConsumer();
    }
}
