/*
 * Extends the software bracket contract with its backing core object, deletion, and initialization
 * against a bracket host.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.SoftwareBracket;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.SoftwareBracket {
    internal interface ISWBracketImplementation : ISWBracket {
        ICoreObject CoreObject { get; }

        void Delete();

        void Initialize(ISWBracketHost bracketHost);
    }
}
