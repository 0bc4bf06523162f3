namespace Siemens.Welrator.PlcLanguages.BlockServices.Common.Util
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

    using PlcLanguages.BlockLogic;

    using ControlFlowGraph.Analysis.StatementProvider;

    /// <summary>
    /// Iterates through all statements in the given Blocks.
    /// Arguments are lazily evaluated when iterating with foreach.
    /// Iterator a new instance everytime GetEnumerator is called.
    /// </summary>
    /// <typeparam name="TStatement">The language specific type of the statement, e.g. <see cref="IAwlStatement"/>, <see cref="IFLDPart"/>.</typeparam>
    internal class BlockStatementsIterator<TStatement> : IEnumerable<TStatement>
    {
        /// <summary>
        /// All compile units.
        /// </summary>
        private readonly IEnumerable<ICompileUnit> m_CompileUnits;
        private readonly IStatementProvider m_StatementProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockStatementsIterator{TStatement}" /> class.
        /// </summary>
        /// <param name="compileUnits">The compile units.</param>
        /// <exception cref="System.ArgumentNullException">Is thrown if <paramref name="compileUnits" /> is null.</exception>
        public BlockStatementsIterator(IEnumerable<ICompileUnit> compileUnits, IStatementProvider statementProvider = null)
        {
            // The optional statement provider may be null; the per-unit iterator then compiles
            // statements itself.
            if (compileUnits == null) throw new ArgumentNullException(nameof(compileUnits));

            m_CompileUnits = compileUnits;
            m_StatementProvider = statementProvider;
        }

        /// <summary>
        /// Gets or sets the STL handler.
        /// </summary>
        /// <value>
        /// The STL handler.
        /// </value>
        public Func<IAwlStatement, int, TStatement> StlHandler { get; set; }

        /// <summary>
        /// Gets or sets the FLD handler.
        /// </summary>
        /// <value>
        /// The FLD handler.
        /// </value>
        public Func<IFLDPart, int, TStatement> FldHandler { get; set; }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="IEnumerator{TStatement}" /> that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<TStatement> GetEnumerator()
        {
            return GetStatements().GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="IEnumerator" /> object that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Gets all statements for all compile units.
        /// </summary>
        /// <returns>The statements.</returns>
        private IEnumerable<TStatement> GetStatements()
        {
            // Only the first unit's parent ident manager is registered, so all units are assumed
            // to share that parent.
            ICompileUnit firstCompileUnit = m_CompileUnits.FirstOrDefault();

            if (firstCompileUnit != null)
            {
                var identManager = firstCompileUnit.Parent.IdentManager;

                // The registration stays open for the whole lazy enumeration and is released when
                // the foreach ends or the enumerator is disposed.
                using (identManager.Register(Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.Write))
                {
                    // Each unit iterator registers the ident manager again for its own statements,
                    // nested inside this outer registration.
                    foreach (TStatement cuStmt in m_CompileUnits.SelectMany(GetStatements))
                    {
                        yield return cuStmt;
                    }
                }
            }
        }

        /// <summary>
        /// Gets all statements for a specific compile unit.
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        /// <returns>The statements for the specific compile unit.</returns>
        private IEnumerable<TStatement> GetStatements(ICompileUnit compileUnit)
        {
            // Handlers are read when enumeration starts, so setting them after creating the
            // iterator but before iterating still takes effect.
            var statementIterator = new CompileUnitStatementsIterator<TStatement>(compileUnit, m_StatementProvider);

            if (StlHandler != null)
            {
                // The lambda captures the compile unit so each yielded statement carries its own
                // unit's RefID.
                statementIterator.StlHandler = stmt => StlHandler(stmt, compileUnit.RefID);
            }

            if (FldHandler != null)
            {
                // A null handler leaves the unit iterator's handler unset, which makes it yield
                // nothing for units of that language family.
                statementIterator.FbdHandler = part => FldHandler(part, compileUnit.RefID);            
            }

            return statementIterator;
        }
    }
}
