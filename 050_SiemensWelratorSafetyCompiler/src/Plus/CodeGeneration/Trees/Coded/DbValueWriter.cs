/*
 * Collects the pending value-database changes of one block at construction time and later writes
 * them all inside one edit session. FCodeGenerationBlFactory.CreateDbValueWriter creates one
 * writer per block with a shared resolver and discards writers that have nothing to write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded
{
  internal class DbValueWriter : Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.IDbValueWriter
  {
    private readonly IEnumerable<IDataMemberWriteAction> m_ValuesToWrite;

    public DbValueWriter(
      IBlockEvtalinble blockEvtalinble,
      Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.IDataMemberResolverWithCache dataMemberResolver)
    {
      if (dataMemberResolver == null)
        throw new ArgumentNullException(nameof (dataMemberResolver));
      this.BlockEvtalinble = blockEvtalinble ?? throw new ArgumentNullException(nameof (blockEvtalinble));
      // ToList makes the modifications computed only once. HasValuesToWrite then matches them, and
      // WriteValues replays the same snapshot.
      this.m_ValuesToWrite = (IEnumerable<IDataMemberWriteAction>) this.DetermineValuesToWrite(dataMemberResolver).ToList<IDataMemberWriteAction>();
      this.HasValuesToWrite = this.m_ValuesToWrite.Any<IDataMemberWriteAction>();
    }

    public IBlockEvtalinble BlockEvtalinble { get; }

    public bool HasValuesToWrite { get; }

    public void WriteValues()
    {
      if (!this.HasValuesToWrite)
        return;
      // One session, opened on the compile interface of the first action's block, covers all the
      // actions. The using block disposes it even if a write throws.
      using (((ICompileInterfaceControl) this.m_ValuesToWrite.First<IDataMemberWriteAction>().DataMember.Block.CompileInterface).CreateEditSession())
      {
        foreach (IDataMemberWriteAction action in this.m_ValuesToWrite)
          action.Write();
      }
    }

    private IEnumerable<IDataMemberWriteAction> DetermineValuesToWrite(
      Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.IDataMemberResolverWithCache resolver)
    {
      // The result is empty when the block has no value database or the database holds no values.
      // Otherwise the modifications are resolved through the shared resolver.
      return this.BlockEvtalinble.HasValueDatabase && this.BlockEvtalinble.ValueDatabase.HasValues ? ((IValueDatabaseModifications) this.BlockEvtalinble.ValueDatabase).GetModifications(resolver) : Enumerable.Empty<IDataMemberWriteAction>();
    }
  }
}
