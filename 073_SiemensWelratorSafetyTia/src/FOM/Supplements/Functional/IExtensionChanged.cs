namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional
{
    public interface IExtensionChanged
    {
    }
}
