namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Additionals
{
    public interface IFunctionalTypeChangerFactory
    {
    }
}
