namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet
{
    /// <summary>Reacts when an attribute of an Ethernet node changes.</summary>
    public interface INodeIEAttributeChangedExtension
    {
        void OnAttributeChanged(INodeIE node);
    }
}
