namespace Siemens.Welrator.Safety.Interface.FOM.Behavior
{
    public class MDDToolModel
    {
    }
}
