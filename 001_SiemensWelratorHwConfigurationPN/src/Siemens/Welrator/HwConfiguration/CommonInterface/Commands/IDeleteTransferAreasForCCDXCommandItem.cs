namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    /// <summary>Deletes one transfer area on one CPU.</summary>
    public interface IDeleteTransferAreasForCCDXCommandItem : IBaseCommandItem
    {
    }
}
