namespace Siemens.Welrator.Safety.Common.Attribute
{
    public class SpinBoxFacade
    {
    }
}
