using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// Block evtalinble that owns an instance data block.
    /// </summary>
    internal interface IBlockEvtalinbleWithIdb : IBlockEvtalinble, IHasInstance
    {
        IFInstanceDataBlock DataBlock { get; }
    }
}
