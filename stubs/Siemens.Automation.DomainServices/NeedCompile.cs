// Stands in for the host framework's Siemens.Automation.DomainServices class NeedCompile: one object that a load
// participant asks the framework to compile before the download, with the kind of compile (e.g. "S7BLOCK").
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.DomainServices
{
    public class NeedCompile
    {
        public NeedCompile(ICoreObject objectToCompile, string compileType)
        {
            ObjectToCompile = objectToCompile;
            CompileType = compileType;
        }

        public ICoreObject ObjectToCompile { get; }

        public string CompileType { get; }
    }
}
