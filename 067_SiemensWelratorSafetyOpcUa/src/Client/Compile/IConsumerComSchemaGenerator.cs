/*
 * Declares how a consumer's communication block is produced: CreateBlock returns the offline
 * block, and WriteCodeBlock and UpdateCodeBlock fill it with code or refresh that code.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.Compile;

namespace Siemens.Welrator.Safety.OpcUa.Client.Compile
{
    public interface IConsumerComSchemaGenerator
    {
        IOfflineBlockBase CreateBlock();
        void WriteCodeBlock();
        void UpdateCodeBlock();
    }
}
