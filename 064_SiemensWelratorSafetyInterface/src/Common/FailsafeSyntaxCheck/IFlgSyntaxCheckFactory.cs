namespace Siemens.Welrator.Safety.Interface.Common.FailsafeSyntaxCheck
{
    public interface IFlgSyntaxCheckFactory
    {
    }
}
