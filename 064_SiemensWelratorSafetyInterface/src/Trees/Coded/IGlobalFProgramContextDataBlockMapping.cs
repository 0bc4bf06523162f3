/*
 * Pairs block contexts with F data blocks: Map records a pairing and GetDataBlockOf reads it back.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    internal interface IGlobalFProgramContextDataBlockMapping
    {
        void Map(IGlobalFProgramBlockContext blockContext, IFDataBlock dataBlock);
        IFDataBlock GetDataBlockOf(IGlobalFProgramBlockContext blockContext);
    }
}
