namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet
{
    using System.Collections.Generic;

    /// <summary>An object that carries Ethernet nodes, such as an interface submodule.</summary>
    public interface INodeCarrierIE
    {
        IEnumerable<INodeIE> GetNodes();
    }
}
