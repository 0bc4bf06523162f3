/*
 * Holds the nets and nodes built for one plain source block, along with its name and runtime
 * group. Through IPlainGlobalDataContainer it also exposes the block's callables and global
 * accesses, and it is disposable and visitable. IPlainSourceBlockContents is a disposable sequence
 * of these, whose NoneLibraryBlocks method returns another sequence of contents.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Interface.TreeBuilder
{
    internal interface IPlainSourceBlockContent : IDisposable, IFNodeVisitable, IPlainGlobalDataContainer 
    {
        IEnumerable<IFNet> Nets { get; }
        IEnumerable<IFNode> Nodes { get; }
        IFPlainSourceBlock FPlainSourceBlock { get; }
        string PlainName { get; }
        IFRuntimegroup FRuntimegroup { get; }
    }
    internal interface IPlainSourceBlockContents : IEnumerable<IPlainSourceBlockContent>, IDisposable
    {
        IEnumerable<IPlainSourceBlockContent> NoneLibraryBlocks();
    }
}
