namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    public interface IFHwcnModule
    {
    }
}
