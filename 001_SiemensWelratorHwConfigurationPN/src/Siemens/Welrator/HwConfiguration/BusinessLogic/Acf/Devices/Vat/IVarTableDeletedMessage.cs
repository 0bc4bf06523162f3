namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Vat
{
    /// <summary>The message that a variable table was deleted.</summary>
    public interface IVarTableDeletedMessage
    {
    }
}
