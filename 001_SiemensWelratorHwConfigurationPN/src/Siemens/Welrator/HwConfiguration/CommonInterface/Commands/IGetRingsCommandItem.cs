namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using System.Collections.Generic;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Mrp;

    /// <summary>Reads the rings of one subnet; they are there after execution.</summary>
    public interface IGetRingsCommandItem : IBaseCommandItem
    {
        IEnumerable<IMrpRing> Rings { get; }
    }
}
