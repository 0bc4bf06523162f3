/*
 * Holds extra compile information for a node in a string-keyed dictionary of objects that callers
 * can add to directly.
 */
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder
{
    internal interface IFCompileNodeInformation
    {
        /// <summary>
        /// All additional compile information
        /// </summary>
        Dictionary<string, object> AdditionalCompileInfos { get; }

    }
}
