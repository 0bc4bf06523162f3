namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet
{
    /// <summary>Creates the consistency-check extension of an Ethernet node.</summary>
    public interface INodeIEConsistencyCheckExtensionFactory
    {
        INodeIEConsistencyCheckExtension CreateConsistencyCheckExtension();
    }
}
