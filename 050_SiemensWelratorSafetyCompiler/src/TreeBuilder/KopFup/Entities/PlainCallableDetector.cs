/*
 * Walks each plain source block content's nets and nodes as a visitor and records in that
 * content's own Callables which nodes call or access which target. Access and StatusAccess nodes
 * with an ident are recorded as accesses to a multi-instance parent member or to an instance data
 * block. Call and LibraryCall nodes are recorded as calls to a function, a multi-instance member
 * or an instance data block. Other node types are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.SFS;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.IdentFactory;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.SFS.StorageDefinitions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.TreeBuilder.Nodes;
using IdentStates = global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
  /// <summary>
  /// Detects all the FNodes and DBs which indirectly create Callable objects and stores them in the PlainCallable
  /// </summary>
  internal class PlainCallableDetector : IPlainCallableDetector, IFNodeVisitor<IPlainCallablesEdit, bool>
  {
    public void Detect(IEnumerable<IPlainSourceBlockContent> plainSourceBlockCodeContents)
    {
      foreach (IPlainSourceBlockContent plainSourceBlockCodeContent in plainSourceBlockCodeContents)
      {
        // The content's Callables must implement IPlainCallablesEdit, or the cast throws
        // InvalidCastException.
        plainSourceBlockCodeContent.Accept(this, (IPlainCallablesEdit)plainSourceBlockCodeContent.Callables);
      }
    }

    #region IFNodeVisitor<IPlainCallablesEdit,bool> Members

    public bool Visit(IPlainSourceBlockContent blockContent, IPlainCallablesEdit data)
    {
      if (blockContent == null)
        throw new ArgumentNullException("blockContent");

      // All stops at the first false, but the net visit always returns true, so every net is
      // walked.
      return blockContent.Nets.All(t => Visit(t, data));
    }

    public bool Visit(IFNet net, IPlainCallablesEdit data)
    {
      if (net == null)
        throw new ArgumentNullException("net");

      // Each node's result is ignored, so unhandled node types do not stop the walk.
      foreach (IFNode fNode in net.FNodes)
      {
        fNode.Accept(this, data);
      }
      return true;
    }

    public bool Visit(IFNode node, IPlainCallablesEdit data)
    {
      if (node == null)
        throw new ArgumentNullException("node");

      if (node.NodeType == FNodeType.Access || node.NodeType == FNodeType.StatusAccess)
      {
        HandleAccessNode(node, data);
        return true;
      }

      if (node.NodeType == FNodeType.Call || node.NodeType == FNodeType.LibraryCall)
      {
        HandleCallNode(node, data);
        return true;
      }

      return false;
    }

    #endregion

    #region Private Methods

    private void HandleAccessNode(IFNode node, IPlainCallablesEdit data)
    {
      if (node.HasIdent)
      {
        IIdentWrapper identWrapper = node.Ident;
        // Instance is tested before DataBlock, so an ident containing both kinds counts as a
        // multi-instance access.
        if (identWrapper.IsAnyKindContaining(IdentKind.Instance))
        {
          AddAsMultiInstanceAccess(node, data);
        }
        else if (identWrapper.IsAnyKindContaining(IdentKind.DataBlock))
        {
          AddAsInstanceDataBlockAccess(node, data);
        }
      }
    }

    private void AddAsMultiInstanceAccess(IFNode node, IPlainCallablesEdit data)
    {
      // Only members with a parent are considered, and the access counts only when that parent's
      // Block is an IFBlock.
      IFDataMember multiInstanceParent = (node.Ident.Member.HasParent) ? (IFDataMember)node.Ident.Member.MultiInstanceParent : null;
      if (multiInstanceParent != null && multiInstanceParent.Block is IFBlock)
      {
        data.AddAccess(multiInstanceParent, node);
      }
    }

    private void AddAsInstanceDataBlockAccess(IFNode node, IPlainCallablesEdit data)
    {
      // Idents that are not connected record nothing.
      if (node.Ident.IdentState == IdentStates.IsConnected)
      {
        IFInstanceDataBlock idb = node.Ident.DataBlockBase as IFInstanceDataBlock;
        if (idb != null)
        {
          data.AddAccess(idb, node);
        }
      }
    }

    /// <summary>
    /// The ident is tried first, then the called instance info. A function target found either way,
    /// or through a called interface whose block is a function, becomes a function call. Anything
    /// else is treated as an instance call.
    /// </summary>
    private void HandleCallNode(IFNode callNode, IPlainCallablesEdit data)
    {
      ICodeBlockCallWrapper call = null;
      if (callNode.HasIdent)
      {
        call = callNode.Ident as ICodeBlockCallWrapper;
      }
      else if (callNode.Connections.HasCalledInstanceInfo)
      {
        call = callNode.Connections.CalledInstanceInfo as ICodeBlockCallWrapper;
      }
      if (call != null && call.BlockType == BlockClass.FUNCTION)
      {
        data.AddCall((IFFunction)call.CodeBlock, callNode);
      }
      else if (callNode.Connections.HasCalledInterface && callNode.Connections.BlockInterface.Block.BlockType == BlockClass.FUNCTION)
      {
        data.AddCall((IFFunction)callNode.Connections.BlockInterface.Block, callNode);
      }
      else
      {
        AddAsInstance(callNode, data);
      }
    }

    private void AddAsInstance(IFNode callNode, IPlainCallablesEdit data)
    {
      ICalledInstanceInfo calledInstanceInfo = callNode.Connections.CalledInstanceInfo;
      // A multi-instance call is recorded against the member, and any other instance call against
      // its instance data block.
      if (calledInstanceInfo.IsMultiInstance)
      {
        data.AddCall(calledInstanceInfo.Member, callNode);
      }
      else
      {
        data.AddCall(calledInstanceInfo.InstanceDataBlock, callNode);
      }
    }

    #endregion Private Methods
  }
}
