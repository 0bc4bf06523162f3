namespace Siemens.Welrator.Safety.Interface.CompileInterface
{
    public interface ICompileInterfaceEditSession
    {
    }
}
