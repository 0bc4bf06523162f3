using Siemens.Automation.DomainServices;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.Build.DOLExternal
{
    /// <summary>
    /// A compile step that the compile service runs for one id: initialised with the command, messages, progress and compile data, asked for its size, run and disposed.
    /// The size is also asked without an id (the RSE logic's progress), for the step's whole compile.
    /// </summary>
    public interface ICompile
    {
        void Init(int id, ICommand command, IMessagePathFactory messagePathFactory, IDomainServiceProcessState domainServiceProcessState, ICompileData compileData, ICompileCommonData compileCommonData);
        bool CanCalculateTotalCompileSize(int id);
        long CalculateTotalCompileSize(int id = 0);
        CompileReturnValue Compile(int id);
        void Dispose(int id);
    }
}
