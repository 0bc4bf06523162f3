namespace Siemens.Welrator.Lang.IPI.BL
{
    /// <summary>
    /// Creates the business logic objects of the IPI.
    /// </summary>
    public interface IIpiBusinessLogicFactory
    {
    }
}
