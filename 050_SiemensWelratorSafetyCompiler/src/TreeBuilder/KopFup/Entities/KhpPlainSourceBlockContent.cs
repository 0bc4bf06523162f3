using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Baustein;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.CFC.Factories;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.CFC.RecObjects;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
  /// <summary>
  /// Represents the AWL, KOP or FUP part of a source block.
  /// </summary>
  internal class KhpPlainSourceBlockContent : DisposableObjectBase, IPlainSourceBlockContent
  {
    #region members

    private readonly IFNet m_KHPFNet;

    private IPlainCallablesEdit m_PlainCallablesEdit;

    #endregion members

    /// <summary>
    /// Constructor of <see cref="KhpPlainSourceBlockContent"/>.
    /// </summary>
    /// <param name="fRuntimegroup">The F-runtimegroup.</param>
    /// <param name="plainSourceBlock">The source block of AWL, FUP or KOP.</param>
    /// <param name="kopFupBlFactory">The plain symbols factory.</param>
    /// <param name="coverCache">To find FCover by address range.</param>
    /// <param name="blockReferenceResolver">To get the leading block.</param>
    /// <param name="plainCallablesEdit">The callable functions/fbs which can be edited.</param>
    public KhpPlainSourceBlockContent(IFRuntimegroup fRuntimegroup, IFPlainSourceBlock plainSourceBlock, IKopFupBlFactory kopFupBlFactory, ICoverCache coverCache, IBlockReferenceResolver blockReferenceResolver, IPlainCallablesEdit plainCallablesEdit)
    {
      // Every argument except plainCallablesEdit is required.
      if (fRuntimegroup == null) throw new ArgumentNullException("fRuntimegroup");
      if (plainSourceBlock == null) throw new ArgumentNullException("plainSourceBlock");
      if (kopFupBlFactory == null) throw new ArgumentNullException("kopFupBlFactory");
      if (coverCache == null) throw new ArgumentNullException("coverCache");
      if (blockReferenceResolver == null) throw new ArgumentNullException("blockReferenceResolver");

      this.FPlainSourceBlock = plainSourceBlock;
      // Not null-checked, unlike the other arguments: a null value is kept and Callables then
      // returns null.
      m_PlainCallablesEdit = plainCallablesEdit;

      this.FRuntimegroup = fRuntimegroup;
      // Created before the net because the net is built against these accesses.
      this.PlainGlobalAccesses = new PlainGlobalAccessesDefferedLoader(this, kopFupBlFactory, coverCache, blockReferenceResolver);
      // The net gets this instance and the accesses loader, so both must be assigned before this
      // call; the 0 passed is the only net index, matching the single net yielded by Nets.
      this.m_KHPFNet = kopFupBlFactory.CreateKhpFNet(fRuntimegroup, this, 0, this.PlainGlobalAccesses);
    }

    #region IFNetworksCollectionVisitable Members

    /// <summary>
    /// Visitor pattern.
    /// </summary>
    /// <typeparam name="TData">Type of <see cref="data"/>.</typeparam>
    /// <typeparam name="TResult">Return type.</typeparam>
    /// <param name="visitor">Visitor.</param>
    /// <param name="data">Additional parameter to pass.</param>
    /// <returns>Return value.</returns>
    public TResult Accept<TData, TResult>(IFNodeVisitor<TData, TResult> visitor, TData data)
    {
      if (visitor == null) throw new ArgumentNullException("visitor");

      return visitor.Visit(this, data);
    }

    #endregion IFNetworksCollectionVisitable Members

    #region IPlainGlobalDataStorage Members

    /// <summary>
    /// Returns all <see cref="IFNet"/>.
    /// </summary>
    public IEnumerable<IFNet> Nets
    {
      get
      {
        // The content is always exactly one net, so callers iterating Nets see a single element.
        yield return this.m_KHPFNet;
      }
    }

    /// <summary>
    /// Returns all <see cref="IFNode"/>s.
    /// </summary>
    public IEnumerable<IFNode> Nodes
    {
      get
      {
        // Nodes are taken only from that single net.
        return this.m_KHPFNet.FNodes;
      }
    }

    /// <summary>
    /// The original source block.
    /// </summary>
    public IFPlainSourceBlock FPlainSourceBlock { get; private set; }

    /// <summary>
    /// The plain name of <see cref="FPlainSourceBlock"/>.
    /// </summary>
    public string PlainName
    {
      get
      {
        return this.FPlainSourceBlock.Name;
      }
    }

    /// <summary>
    /// Gets the F-accesses - of the statements and the called blocks.
    /// </summary>
    public IPlainGlobalAccesses PlainGlobalAccesses { get; private set; }

    #endregion IPlainGlobalDataStorage Members

    #region IPlainSourceBlockContent Members

    public void Persist()
    {
      // Always throws: this content cannot be written back, so callers must not call Persist on
      // it.
      throw new InvalidOperationException("It is not possible to persist already know how protected content");
    }

    public bool StoredInconsistent { get; set; }

    #endregion

    #region lifecycle management

    protected override void OnDispose()
    {
      base.OnDispose();

      // Clearing the callables and dropping the reference makes a second dispose a no-op and
      // leaves Callables null afterwards.
      if (this.m_PlainCallablesEdit != null)
      {
        this.m_PlainCallablesEdit.Clear();
        this.m_PlainCallablesEdit = null;
      }
    }

    #endregion lifecycle management

    #region IPlainSourceBlockContent Members

    /// <summary>
    /// The Safety F-runtimegroup.
    /// </summary>
    public IFRuntimegroup FRuntimegroup { get; private set; }

    /// <summary>
    /// Returns the <see cref="IPlainCallables"/> of the source block. If there are no callables => null!
    /// </summary>
    public IPlainCallables Callables { get { return m_PlainCallablesEdit; } }

    #endregion IPlainSourceBlockContent Members
  }
}
