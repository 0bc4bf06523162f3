/*
 * Single-method contract for creators that build an F-block.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
    internal interface IBlockCreator
    {
        IFBlock Create(IFBlock basedBlock);
    }
}
