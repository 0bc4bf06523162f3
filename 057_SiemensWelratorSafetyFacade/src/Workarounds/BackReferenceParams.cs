namespace Siemens.Welrator.Safety.Facade.Workarounds
{
    public class BackReferenceParams
    {
    }
}
