namespace Siemens.Welrator.Safety.Interface.SyntaxCheck
{
    public interface IFailsafeSyntaxCheck
    {
    }
}
