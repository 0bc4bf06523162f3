/*
 * One propagation trap: context, type, PE and BI as strings, an integer index and a variable.
 */
using Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Implementation;

namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces
{
    public interface IPropagationTrap
    {
        string Context { get; set; }
        string Type { get; set; }
        string PE { get; set; }
        string BI { get; set; }

        int Index { get; set; }
        Variable Variable { get; set; }
    }
}
