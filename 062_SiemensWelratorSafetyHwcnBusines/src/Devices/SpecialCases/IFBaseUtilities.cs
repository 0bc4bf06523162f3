namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices.SpecialCases
{
    public interface IFBaseUtilities
    {
    }
}
