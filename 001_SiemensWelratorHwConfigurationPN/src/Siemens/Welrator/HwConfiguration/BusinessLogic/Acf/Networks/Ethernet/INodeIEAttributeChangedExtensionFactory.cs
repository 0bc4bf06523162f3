namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet
{
    /// <summary>Creates the attribute-changed extension of an Ethernet node.</summary>
    public interface INodeIEAttributeChangedExtensionFactory
    {
        INodeIEAttributeChangedExtension CreateAttributeChangedExtension();
    }
}
