/*
 * Bundles one AWL, one FLD and one BRIVOBEX statement provider behind IStatementProvider, so
 * analysis code asks this object for the provider matching a compile unit's language. The
 * parameterless constructor wires up the on-demand providers, which rebuild their results on every
 * call. Passing caching decorators or null providers through the other constructor changes that
 * behaviour without touching callers.
 */
using System;
using Siemens.Welrator.PlcLanguages.AWL;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.PlcMigration.Interface;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util;
using Siemens.Welrator.PlcLanguages.BlockServices.HighLevelRepresentation;
using Siemens.Welrator.PlcLanguages.Blocks.DOL;
using Siemens.Welrator.PlcLanguages.BRIVOBEX;
using Siemens.Welrator.PlcLanguages.STL;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider
{
    internal class DefaultStatementProvider : IStatementProvider
    {
        private readonly IAwlStatementProvider m_AwlStatementProvider;
        private readonly IFldStatementProvider m_FldStatementProvider;
        private readonly ISCLStatementProvider m_BrivobexStatementProvider;

        public DefaultStatementProvider() : this(new OnDemandAwlStatementProvider(), new OnDemandFldStatementProvider(), new OnDemandBrivobexStatementProvider())
        {

        }

        public DefaultStatementProvider(IAwlStatementProvider awlStatementProvider, IFldStatementProvider fldStatementProvider, ISCLStatementProvider brivobexStatementProvider)
        {
            // All three providers are required; a null argument throws ArgumentNullException
            // naming the first missing one.
            if (awlStatementProvider == null) throw new ArgumentNullException("awlStatementProvider");
            if (fldStatementProvider == null) throw new ArgumentNullException("fldStatementProvider");
            if (brivobexStatementProvider == null) throw new ArgumentNullException("brivobexStatementProvider");

            m_AwlStatementProvider = awlStatementProvider;
            m_FldStatementProvider = fldStatementProvider;
            m_BrivobexStatementProvider = brivobexStatementProvider;            
        }

        /// <summary>
        /// The AWL and FLD providers are explicit interface members, reachable only through an
        /// IStatementProvider reference. BrivobexStatementProvider is also public on the class.
        /// </summary>
        IAwlStatementProvider IStatementProvider.AwlStatementProvider { get { return m_AwlStatementProvider; } }

        IFldStatementProvider IStatementProvider.FldStatementProvider { get { return m_FldStatementProvider; } }

        public ISCLStatementProvider BrivobexStatementProvider { get { return m_BrivobexStatementProvider; } }
    }
}
