/*
 * Declares a sink that writes callee names, symbols, and symbol information nodes and references;
 * every write except the callee name returns a uint.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;


namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    public interface ISymbolInformationSink
    {
        void WriteCalleeName(string calleeName);
        /// <summary>
        /// The fully qualified List here is the same type as List under the imported
        /// System.Collections.Generic namespace.
        /// </summary>
        uint WriteSymbol(string symbol, System.Collections.Generic.List<uint> referencedNodeList);
        uint WriteSymbolInformationReference(System.Collections.Generic.List<SymbolInformationReference> symbolInformationReferenceList, bool writeIlt, bool display);
        uint WriteSymbolInformationNode(System.Collections.Generic.List<SymbolInformationNode> symbolInformationNodeList);
        uint WriteSymbolInformation(uint version, uint nestingDepth, VARef vaRef);
        uint GetSymbolInformationStructLength();
    }
}
