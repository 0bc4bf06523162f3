/*
 * Offers tree building as a service. After attach it registers the KopFup factory, and each public
 * call resolves that factory, creates a new tree builder and forwards the work to it.
 */
using System.Collections.Generic;

using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder
{
  using Siemens.Welrator.Safety.Interface;

  internal class TreeBuilderService : AbstractDlc, ITreeBuilder
  {
    // Constructors

    private TreeBuilderService()
      : base()
    {
    }

    // Methods

    protected override void OnPostAttach()
    {
      // Every public method resolves this registration, so they depend on attach having run first.
      this.Register<IKopFupBlFactory, KopFupBlFactory>();
    }

    public IPlainTree GetPlainTree(IFRuntimegroup runtimegroup)
    {
      // No builder is kept between calls, so each call starts with a new builder and no state
      // carries over.
      return this.Resolve<IKopFupBlFactory>().CreateKopFupTreeBuilder().GetPlainTree(runtimegroup);
    }

    public ITreeEnumeration GetPlainTrees(IEnumerable<IFRuntimegroup> runtimegroups)
    {
      return this.Resolve<IKopFupBlFactory>().CreateKopFupTreeBuilder().GetPlainTrees(runtimegroups);
    }

    public ITreeEnumeration Decorate(IEnumerable<IPlainTree> trees)
    {
      return this.Resolve<IKopFupBlFactory>().CreateKopFupTreeBuilder().Decorate(trees);
    }
  }
}
