// Stand-in for the host framework: the return value of the compile command ("OnlineService.Compile"), with the
// number of errors the compilation found.
namespace Siemens.Automation.DomainServices
{
    public interface ICompileCommandReturnValue
    {
        int ErrorCount { get; }
    }
}
