/*
 * Builds a consumer's request cover schema and its complete interface, with an edit and unlock
 * step. Because it is IDisposable, each generator should be disposed when generation ends.
 */
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.Compile;
using Siemens.Welrator.Safety.Runtime.Cover;
using System;

namespace Siemens.Welrator.Safety.OpcUa.Client.Compile
{
    public interface IConsumerRequestCoverGenerator : ICoverGenerator, IDisposable
    {
        IFOpcConsumerRequestSchema CreateCoverSchema();
        void GenerateCompleteInterface();
        void UnLock();
        void BeginEdit();
    }
}
