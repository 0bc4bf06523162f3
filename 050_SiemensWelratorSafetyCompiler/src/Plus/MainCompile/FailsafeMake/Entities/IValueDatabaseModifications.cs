/*
 * Declares one method that uses a caching data member resolver to produce the data member write
 * actions for value database modifications.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal interface IValueDatabaseModifications
    {
        IEnumerable<IDataMemberWriteAction> GetModifications(IDataMemberResolverWithCache dataMemberResolver);
    }
}
