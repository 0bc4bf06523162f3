/*
 * Models one net of IFNode objects inside a plain source block, reachable from
 * IPlainSourceBlockContent.Nets and from IFNode.FNet. It maps classic diagram nodes to their
 * IFNode and reports overflow, multi-root and a leading label. It also carries the modules,
 * communications, network display number and runtime group of the net. It supports equality
 * through IEquatable and is walked through IFNodeVisitor.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Interface.TreeBuilder
{
    internal interface IFNet : IEquatable<IFNet>, IFNodeVisitable
    {
        IEnumerable<IFNode> FNodes { get; }
        IFNode GetFNode(IClassicNode classicNode);
        bool HasNode(IClassicNode classicNode);
        bool HasOverflow { get; }
        bool HasMultiRoot { get; }
        IFPlainSourceBlock ParentBlock { get; }
        IPlainSourceBlockContent ParentContentBlock { get; }
        int CompileUnitRefId { get; }
        bool StartsWithLabel { get; }
        IIdentWrapper Label { get; }
        CrossRefLocation LabelLocation { get; }
        IFModules UsedFModules { get; }
        IEnumerable<IFCommunication> UsedFCommunications { get; }
        int NetworkDisplayNumber { get; }
        IFRuntimegroup Runtimegroup { get; }
    }
}
