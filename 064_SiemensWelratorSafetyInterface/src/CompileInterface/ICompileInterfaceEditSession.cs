namespace Siemens.Welrator.Safety.Interface.CompileInterface
{
    public interface ICompileInterfaceEditSession : System.IDisposable
    {
        // The members its implementer (073's CompileInterfaceEditSession) has and its callers use.
        ICompileInterfaceMember GetOrCreate(Siemens.Welrator.Safety.Interface.FOM.IVariableDefinition variableDefinition);
    }
}
