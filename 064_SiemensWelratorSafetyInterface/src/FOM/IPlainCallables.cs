using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// The callables (calls and instance accesses) a plain tree or source block holds.
    /// </summary>
    internal interface IPlainCallables : IEnumerable<IPlainCallable>
    {
    }
}
