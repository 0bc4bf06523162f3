/*
 * Caches per-source tables for coded DB initialization: one maps member names to preinitialized
 * values, the other maps each plain member to its coded name and value. Each table is created
 * empty on first request for a source and returned again afterwards, so callers fill it once and
 * later lookups reuse the filled contents.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks
{
    internal class CodedDbInitializerLookupTables : ICodedDbInitializerLookupTables
    {
        private readonly Dictionary<IContainedMembersBase<IFDataMember>, Dictionary<string, long>> m_PreInitTables
            = new Dictionary<IContainedMembersBase<IFDataMember>, Dictionary<string, long>>();

        private readonly Dictionary<IContainedMembersBase<IFDataMember>, Dictionary<IFDataMember, Tuple<string, long>>> m_PlainCodedNameMap
            = new Dictionary<IContainedMembersBase<IFDataMember>, Dictionary<IFDataMember, Tuple<string, long>>>();

        public Dictionary<string, long> GetOrCreatePreinitTableFor(IContainedMembersBase<IFDataMember> source)
        {
            return GetOrCreateTable(m_PreInitTables, source);
        }

        public Dictionary<IFDataMember, Tuple<string, long>> GetOrCreatePlainCodedNameMapFor(IContainedMembersBase<IFDataMember> source, out bool created)
        {
            Dictionary<IFDataMember, Tuple<string, long>> table;
            // created is true only on the first request for this source; the caller fills the new
            // map only then, and later calls get the same map with created false.
            created = !m_PlainCodedNameMap.TryGetValue(source, out table);
            if (created)
            {
                table = new Dictionary<IFDataMember, Tuple<string, long>>();
                m_PlainCodedNameMap.Add(source, table);
            }

            return table;
        }

        private Dictionary<string, long> GetOrCreateTable(Dictionary<IContainedMembersBase<IFDataMember>, Dictionary<string, long>> table, IContainedMembersBase<IFDataMember> source)
        {
            Dictionary<string, long> resultTable;
            if (!(table.TryGetValue(source, out resultTable)))
            {
                // Ordinal comparison makes names that differ only in case separate entries.
                resultTable = new Dictionary<string, long>(StringComparer.Ordinal);
                table.Add(source, resultTable);
            }
            return resultTable;
        }
    }
}
