/*
 * Compiles for a given CPU, reporting progress through the domain service process state.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    internal interface IPostSplCompiler
    {
        void Compile(IFCpu cpu, IDomainServiceProcessState progressbar);
    }
}
