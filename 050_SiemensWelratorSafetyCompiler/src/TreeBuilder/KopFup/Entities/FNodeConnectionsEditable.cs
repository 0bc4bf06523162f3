/*
 * Mutable store of one node's connections. The building side adds inputs, in-outs and outputs, a
 * routable output, an enable flag, called instance info, callables and a block interface. The
 * reading side exposes these behind Has properties, and the optional-value getters throw
 * InvalidOperationException when the matching Has property is false. AllNonRoutableNodes and
 * Callable are computed on first read and cached, so the data they depend on must be set before
 * they are first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using BlockClass = global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
   internal class FNodeConnectionsEditable : DisposableObjectBase, IFNodeConnectionsEditable
   {
      #region Fields
      private readonly IList<IFNode> m_Inputs = new List<IFNode>();
      private readonly IList<IFNode> m_InOuts = new List<IFNode>();
      private readonly IList<IFNode> m_Outputs = new List<IFNode>();
      /// <summary>
      /// Cached union of inputs, in-outs and outputs, built on the first read of
      /// AllNonRoutableNodes.
      /// </summary>
      private IList<IFNode> m_AllNodes;
      private IFNode m_RoutableOutput;
      private bool m_HasEnableInput;
      private ICalledInstanceInfo m_CalledInstanceInfo;
      private CrossRefLocation m_CalledInstanceInfoLocation;
      private IBlockInterface m_BlockInterface;
      private ICompileInterface m_CompileInterface;
      private IPlainCallables m_PlainCallables;
      /// <summary>
      /// Cached result of ResolvePlainCallable.
      /// </summary>
      private IPlainCallable m_PlainCallable;
      #endregion
      #region IFNodeConnectionsEditable

      public void AddInput(IFNode input)
      {
         CheckForDisposed();

         if (input == null)
         {
            throw new ArgumentNullException("input");
         }

         m_Inputs.Add(input);
      }

      public void AddInOut(IFNode inOut)
      {
         CheckForDisposed();

         if (inOut == null)
         {
            throw new ArgumentNullException("inOut");
         }

         m_InOuts.Add(inOut);
      }

      public void AddOutput(IFNode output)
      {
         CheckForDisposed();

         if (output == null)
         {
            throw new ArgumentNullException("output");
         }

         m_Outputs.Add(output);
      }

      public void SetRoutableOutput(IFNode routableOutput)
      {
         CheckForDisposed();

         if (routableOutput == null)
         {
            throw new ArgumentNullException("routableOutput");
         }

         m_RoutableOutput = routableOutput;
      }

      /// <summary>
      /// One-way flag with no matching clear method.
      /// </summary>
      public void SetEnableInput()
      {
         CheckForDisposed();
         m_HasEnableInput = true;
      }
      /// <summary>
      /// Makes HasRoutableOutput false again, which in turn affects EnoIsEnabled on the owning
      /// node.
      /// </summary>
      public void ClearRoutableOutput()
      {
         CheckForDisposed();
         m_RoutableOutput = null;
      }

      /// <summary>
      /// The location is stored alongside the info, and CalledInstanceLocationInfo is guarded by
      /// the same HasCalledInstanceInfo test.
      /// </summary>
      public void SetCalledInstanceInfo(ICalledInstanceInfo calledInstanceInfo, CrossRefLocation xRefLocation)
      {
         CheckForDisposed();

         if (calledInstanceInfo == null)
         {
            throw new ArgumentNullException("calledInstanceInfo");
         }

         m_CalledInstanceInfo = calledInstanceInfo;
         m_CalledInstanceInfoLocation = xRefLocation;
      }

      public void SetPlainCallables(IPlainCallables plainCallables)
      {
         if (plainCallables == null)
         {
            throw new ArgumentNullException("plainCallables");
         }

         m_PlainCallables = plainCallables;
      }

      /// <summary>
      /// Takes both interfaces from the block. HasCalledInterface looks only at the block
      /// interface.
      /// </summary>
      public void SetBlockInterface(IOfflineBlockBase block)
      {
         CheckForDisposed();
         m_BlockInterface = block.BlockInterface;
         m_CompileInterface = block.CompileInterface;
      }
      #endregion

      #region IFNodeConnections
      /// <summary>
      /// Built once, in input, in-out and output order. Nodes added after the first read do not
      /// appear here.
      /// </summary>
      public IEnumerable<IFNode> AllNonRoutableNodes
      {
         get
         {
            CheckForDisposed();

            if (m_AllNodes == null)
            {
               m_AllNodes = new List<IFNode>();
               m_AllNodes.AddRange(m_Inputs);
               m_AllNodes.AddRange(m_InOuts);
               m_AllNodes.AddRange(m_Outputs);
            }

            return m_AllNodes;
         }
      }

      /// <summary>
      /// Returns the live list, so later additions are visible to anyone holding the result.
      /// </summary>
      public IEnumerable<IFNode> Inputs
      {
         get
         {
            CheckForDisposed();
            return m_Inputs;
         }
      }

      public IEnumerable<IFNode> Outputs
      {
         get
         {
            CheckForDisposed();
            return m_Outputs;
         }
      }

      public IEnumerable<IFNode> InOuts
      {
         get
         {
            CheckForDisposed();
            return m_InOuts;
         }
      }
      /// <summary>
      /// Deferred Concat over the live lists, so unlike AllNonRoutableNodes it reflects later
      /// additions.
      /// </summary>
      public IEnumerable<IFNode> InputsAndInOuts
      {
         get
         {
            CheckForDisposed();
           return m_Inputs.Concat(m_InOuts);
         }
      }

      /// <summary>
      /// Throws unless a routable output is set. Callers test HasRoutableOutput first.
      /// </summary>
      public IFNode RoutableOutput
      {
         get
         {
            if (!HasRoutableOutput)
            {
               throw new InvalidOperationException("This node has no routable output. Please call HasRoutableOutput before!");
            }
            return m_RoutableOutput;
         }
      }

      public bool HasRoutableOutput
      {
         get
         {
            CheckForDisposed();
            return m_RoutableOutput != null;
         }
      }

      public bool HasEnableInput
      {
         get
         {
            CheckForDisposed();
            return m_HasEnableInput;
         }
      }

      public bool HasCalledInstanceInfo
      {
         get
         {
            CheckForDisposed();
            return m_CalledInstanceInfo != null;
         }
      }

      public ICalledInstanceInfo CalledInstanceInfo
      {
         get
         {
            if (!HasCalledInstanceInfo)
            {
               throw new InvalidOperationException("This node has no additional call info. Please call HasAdditionalCallInfo before!");
            }
            return m_CalledInstanceInfo;
         }
      }

      public CrossRefLocation CalledInstanceLocationInfo
      {
         get
         {
            if (!HasCalledInstanceInfo)
            {
               throw new InvalidOperationException("This node has no additional call info. Please call HasAdditionalCallInfo before!");
            }
            return m_CalledInstanceInfoLocation;
         }
      }

      public bool HasCalledInterface
      {
         get
         {
            CheckForDisposed();
            return m_BlockInterface != null;
         }
      }

      public IBlockInterface BlockInterface
      {
         get
         {
            if (!HasCalledInterface)
            {
               throw new InvalidOperationException("This node has block interface! Please call HasCalledInterface before!");
            }
            return m_BlockInterface;
         }
      }

      public ICompileInterface CompileInterface
      {
         get
         {
            if (!HasCalledInterface)
            {
               throw new InvalidOperationException("This node has block interface! Please call HasCalledInterface before!");
            }

            return m_CompileInterface;
         }
      }

      public IPlainCallable Callable
      {
         get
         {
            // Resolved once on first access, and later reads return the cached callable.
            return m_PlainCallable ?? (m_PlainCallable = ResolvePlainCallable());
         }
      }

      /// <summary>
      /// Picks the single callable matching this call. With instance info, a multi-instance is
      /// matched by its member, a UDT by its called code block, and anything else by its instance
      /// data block. Without instance info, the block interface decides, which throws if none was
      /// set. Single throws when zero or several callables match.
      /// </summary>
      private IPlainCallable ResolvePlainCallable()
      {
         // SetPlainCallables must have been called before Callable is read.
         if (m_PlainCallables == null)
         {
            throw new InvalidOperationException("This connections has no node which is a call!");
         }

         if (HasCalledInstanceInfo)
         {
            if (CalledInstanceInfo.IsMultiInstance)
            {
               return m_PlainCallables.Single(t => t.HasMultiInstance && t.MultiInstance.Equals(CalledInstanceInfo.Member));
            }

            if (CalledInstanceInfo.CalledCodeBlock.BlockType == BlockClass.DT_UDT)
            {
               return m_PlainCallables.Single(t => t.CalledCodeBlock.Equals(CalledInstanceInfo.CalledCodeBlock));
            }

            return m_PlainCallables.Single(t => t.HasInstanceDataBlock && t.InstanceDataBlock.Equals(CalledInstanceInfo.InstanceDataBlock));
         }

         // A function has no instance, so it is matched by the called code block itself.
         if (BlockInterface.Block is IFFunction)
         {
            return m_PlainCallables.Single(t => t.CalledCodeBlock.Equals(BlockInterface.Block));
         }

         if (BlockInterface.Block is IFInstanceDataBlock)
         {
            return m_PlainCallables.Single(t => t.HasInstanceDataBlock && t.InstanceDataBlock.Equals(BlockInterface.Block));
         }

         // Reached when the block interface's block is neither a function nor an instance data
         // block.
         throw new InvalidOperationException("Cannot resove callable");
      }
      #endregion

      #region m_Overrides

      /// <summary>
      /// Clears the lists and references so a disposed connection set holds no nodes.
      /// </summary>
      protected override void OnDispose()
      {
         m_BlockInterface = null;
         m_CalledInstanceInfo = null;
         m_InOuts.Clear();
         m_Inputs.Clear();
         m_Outputs.Clear();
         m_RoutableOutput = null;
      }

      #endregion
   }
}
