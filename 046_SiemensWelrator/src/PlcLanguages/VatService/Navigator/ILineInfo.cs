namespace Siemens.Welrator.PlcLanguages.VatService.Navigator
{
    /// <summary>
    /// The line info of the PLC languages (implemented by VarLineInfo).
    /// </summary>
    public interface ILineInfo : Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.IVarLineInfo, Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Vat.IVarLineInfo
    {
    }
}
