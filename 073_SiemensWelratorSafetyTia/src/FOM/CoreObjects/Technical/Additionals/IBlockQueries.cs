/*
 * Declares queries that return core-object collections of blocks. The scope is either a CPU core
 * or a software unit core, and each scope has one variant for all blocks and one for FBlocks.
 * Every query takes a CollectionFlag that defaults to OneTimeCollection.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Automation.ObjectFrame.Core.Aspects;
using Siemens.Automation.ObjectFrame.Meta.Standard;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Queries;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using JetBrains.Annotations;
using Siemens.Welrator.Lang.ClientApi;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Refactoring might be more risky than it's worth")]
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "Refactoring might be more risky than it's worth")]
    internal interface IBlockQueries
    {
        /// <summary>
        /// OneTimeCollection applies when callers omit the flag. C# bakes optional values into each
        /// call site, so changing this default does not alter callers that are already compiled.
        /// </summary>
        ICoreObjectCollection GetQueryForAllBlocks(ICoreObject cpuCore, CollectionFlag collectionFlag = CollectionFlag.OneTimeCollection);

        /// <summary>
        /// FBlocks counterpart of GetQueryForAllBlocks, taking the same CPU core and flag default.
        /// </summary>
        ICoreObjectCollection GetQueryForAllFBlocks(ICoreObject cpuCore, CollectionFlag collectionFlag = CollectionFlag.OneTimeCollection);

        /// <summary>
        /// Takes a software unit core instead of a CPU core; the FBlocks variant below follows the
        /// same split.
        /// </summary>
        ICoreObjectCollection GetQueryForAllBlocksOfSwUnit(ICoreObject swUnitCore, CollectionFlag collectionFlag = CollectionFlag.OneTimeCollection);

        ICoreObjectCollection GetQueryForAllFBlocksOfSwUnit(ICoreObject swUnitCore, CollectionFlag collectionFlag = CollectionFlag.OneTimeCollection);
    }
}
