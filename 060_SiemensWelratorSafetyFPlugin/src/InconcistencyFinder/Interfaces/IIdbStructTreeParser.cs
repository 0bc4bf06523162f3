/*
 * Struct tree parser that exposes an instance mapping, datablock and compiler block names, a
 * loader for force-variable files that returns a mapping, and Initialize.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces
{
    public interface IIdbStructTreeParser
    {
        Dictionary<string, List<string>> InstanceMapping { get; }

        Dictionary<string, List<string>> LoadFileWithForceVariables(string filepath);

        string Datablock { get; }

        string Compilerblock { get; }

        void Initialize();
    }
}
