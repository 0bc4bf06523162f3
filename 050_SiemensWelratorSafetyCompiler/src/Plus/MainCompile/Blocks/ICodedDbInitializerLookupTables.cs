/*
 * Declares two lookup tables kept per data member container: a string-to-long preinit table, and a
 * map from each plain data member to a string and long pair.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks
{
    internal interface ICodedDbInitializerLookupTables
    {
        Dictionary<string, long> GetOrCreatePreinitTableFor(IContainedMembersBase<IFDataMember> source);
        /// <summary>
        /// The out flag created tells whether this call built the map, as opposed to returning an
        /// existing one.
        /// </summary>
        Dictionary<IFDataMember, Tuple<string, long>> GetOrCreatePlainCodedNameMapFor(IContainedMembersBase<IFDataMember> source, out bool created);
    }
}
