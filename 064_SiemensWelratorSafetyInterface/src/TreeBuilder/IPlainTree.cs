using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.TreeBuilder
{
    /// <summary>
    /// Tree of all blocks of one runtime group, with lookups for instances, shared DBs, used
    /// modules and caches.
    /// </summary>
    internal interface IPlainTree : IPlainTreeBase
    {
        IEnumerable<IFInstanceDataBlock> GetAllInstanceDbs();
        IEnumerable<IHasInstance> GetAllInstances();
        IEnumerable<IFSharedDataBlock> GetAllSharedDbs();
        /// <summary>
        /// Try-style: false when the code block is not part of this tree; content is then unusable.
        /// </summary>
        bool TryGetContent(IFCodeBlock codeBlock, out IPlainSourceBlockContent content);
        /// <summary>
        /// Unlike GetAllCodeBlocks, also includes system plains.
        /// </summary>
        IPlainSourceBlockContents GetAllCodeBlocksAndSystemPlains();
        IPlainSourceBlockContents GetAllCodeBlocks();
        IFModules UsedFModules { get; }
        IEnumerable<IFCommunication> UsedFCommunications { get; }
        IEnumerable<IPlainCallInfo> UsedSystemBlocks { get; }

        IEnumerable<IUdt> UsedUdts { get; }
        ICoverCache CoverCache { get; }
        IBlockReferenceResolver BlockReferenceResolver  { get; }
        /// <summary>
        /// Tells whether this instance DB is used by a call within the tree.
        /// </summary>
        bool IsCalledIdb(IFInstanceDataBlock instanceDataBlock);
        /// <summary>
        /// Für Callinplace-Lib-Blöcke in der Tiefe wird das CallablesResultat vom OBs in den Lib
        /// verlinkt, damit in AnalyserIrregulareInstances auf die Callables zugegriffen werden kann,
        /// spezielle Fehler aufgezeigt werden können und auch die CallAnalysis klappt.
        ///
        /// Es gilt das vom enthaltenen Content im Result umgekehrt auf das verlinkte Result verlinkt wird. (_linkedLibCallablesResult wäre da eine wackelige Lösung)
        /// </summary>
        IPlainCallables Callables { get; }
    }
}
