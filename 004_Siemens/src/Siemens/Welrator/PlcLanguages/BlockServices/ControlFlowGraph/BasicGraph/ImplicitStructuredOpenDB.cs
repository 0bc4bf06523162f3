/*
 * Plain data record tying a DB number to where it occurs: a block, a compile unit reference id, a
 * statement uid and a programming language. Every property stays settable after construction.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph
{
    internal sealed class ImplicitStructuredOpenDB
    {

        public IBlock Block { get; set; }

        public Int32 CompileUnitRefId { get; set; }

        public Int32 StatementUid { get; set; }

        public ProgrammingLanguage Language { get; set; }

        public Int32 DbNr { get; set; }

        /// <summary>
        /// The dbnr argument comes before language, unlike the order of the properties.
        /// </summary>
        public ImplicitStructuredOpenDB(IBlock block, Int32 compileUnitRefId, Int32 statementUid, Int32 dbnr, ProgrammingLanguage language)
        {
            this.Block = block;
            this.CompileUnitRefId = compileUnitRefId;
            this.StatementUid = statementUid;
            this.DbNr = dbnr;
            this.Language = language;            
        }
    }
}
