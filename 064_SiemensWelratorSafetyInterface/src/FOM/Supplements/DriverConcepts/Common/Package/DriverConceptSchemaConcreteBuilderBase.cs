namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common.Package
{
    public class DriverConceptSchemaConcreteBuilderBase
    {
    }
}
