/*
 * Contract for creating a standard block without a base block.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
    internal interface IStandardBlockCreator
    {
        IOfflineBlockBase Create();
    }
}
