namespace Siemens.Welrator.PlcLanguages.BlockServices.Common.Util
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

    using PlcLanguages.BlockLogic;

    using ControlFlowGraph.Analysis.StatementProvider;
    using Lang.Blocks.DOLInternal.Utilities;

    /// <summary>
    /// Iterates through all statements in the given compile unit.
    /// Arguments are lazily evaluated when iterating with foreach.
    /// Iterator a new instance everytime GetEnumerator is called.
    /// </summary>
    /// <typeparam name="TStatement">The language specific type of the statement, e.g. <see cref="IAwlStatement"/>, <see cref="IFLDPart"/>.</typeparam>
    internal class CompileUnitStatementsIterator<TStatement> : IEnumerable<TStatement>
    {
        /// <summary>
        /// The compile unit instance.
        /// </summary>
        private readonly ICompileUnit m_CompileUnit;

        /// <summary>
        /// The statement provider.
        /// </summary>
        private readonly IStatementProvider m_StatementProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompileUnitStatementsIterator{TStatement}"/> class.
        /// </summary>
        /// <param name="compileUnit">The compile unit instance.</param>
        /// <exception cref="ArgumentNullException">Is thrown if <paramref name="compileUnit"/> is null.</exception>
        public CompileUnitStatementsIterator(ICompileUnit compileUnit, IStatementProvider statementProvider = null)
        {
            // A null statement provider is allowed and selects the self-compiling path below.
            if (compileUnit == null) throw new ArgumentNullException(nameof(compileUnit));

            m_CompileUnit = compileUnit;
            m_StatementProvider = statementProvider;
        }

        /// <summary>
        /// Gets or sets the STL handler.
        /// </summary>
        /// <value>
        /// The STL handler.
        /// </value>
        public Func<IAwlStatement, TStatement> StlHandler { get; set; }

        /// <summary>
        /// Gets or sets the FBD handler.
        /// </summary>
        /// <value>
        /// The FBD handler.
        /// </value>
        public Func<IFLDPart, TStatement> FbdHandler { get; set; }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="IEnumerator{TStatement}" /> that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<TStatement> GetEnumerator()
        {
            return GetStatements(m_CompileUnit).GetEnumerator();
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
        /// Gets the statements for the specific compile unit.
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        /// <returns>The statements.</returns>
        private IEnumerable<TStatement> GetStatements(ICompileUnit compileUnit)
        {
            // Empty units yield nothing before the ident manager is registered.
            if (compileUnit.IsEmpty) yield break;

            // A unit of the STL family without an STL handler falls through and yields nothing; it
            // is not tried as FBD.
            if (compileUnit.ProgrammingLanguage.IsAwlLanguageFamily() && StlHandler != null)
            {
                // Registration is held across each yield, so the consumer's loop body runs while
                // the manager is registered for writing.
                using (compileUnit.Parent.IdentManager.Register(Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.Write))
                {
                    var awlStatements = GetAwlStatements(compileUnit);

                    foreach (var awlStmt in awlStatements)
                    {
                        yield return StlHandler(awlStmt);
                    }
                }
            }
            else if (compileUnit.ProgrammingLanguage.IsKopFupLanguageFamily() && FbdHandler != null)
            {
                using (compileUnit.Parent.IdentManager.Register(Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.Write))
                {
                    TreeInfo treeInfo = GetTreeInfo(compileUnit);

                    // An empty tree yields nothing but still opened and released the registration.
                    if (!treeInfo.IsEmpty)
                    {
                        foreach (var part in treeInfo.GetParts())
                        {
                            yield return FbdHandler(part);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets a all awl statements for the given compile unit.
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        /// <returns>The awl statements.</returns>
        private IEnumerable<IAwlStatement> GetAwlStatements(ICompileUnit compileUnit)
        {
            IList<IAwlStatement> awlStatements;

            if (m_StatementProvider != null)
            {
                // Provider-supplied statements are used as given, without recompiling the unit.
                awlStatements = m_StatementProvider.AwlStatementProvider.GetStatementsForCompileUnit(compileUnit);
            }
            else
            {
                AwlStatementListCompiler awlStatementCompiler = (AwlStatementListCompiler)compileUnit.GetAwlCompiler();
                // Cleared before so statements of an earlier use of this shared compiler do not
                // leak in.
                awlStatementCompiler.ClearStatements();
                awlStatementCompiler.SetXml(false, false, false, true, true);
                // Copied into a list first, because the compiler's array is cleared on the next
                // line.
                awlStatements = awlStatementCompiler.StatementArray.Cast<IAwlStatement>().ToList();
                // Cleared after to leave the compiler with no statements for the next caller.
                awlStatementCompiler.ClearStatements();
            }

            return awlStatements;
        }

        /// <summary>
        /// Gets the tree information.
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        /// <returns>The tree information.</returns>
        private TreeInfo GetTreeInfo(ICompileUnit compileUnit)
        {
            TreeInfo treeInfo;

            if (m_StatementProvider != null)
            {
                treeInfo = m_StatementProvider.FldStatementProvider.GetTreeInfoForCompileUnit(compileUnit);
            }
            else
            {
                // Without a provider a new tree is built for every enumeration.
                treeInfo = new TreeInfo(compileUnit);
            }

            return treeInfo;
        }
    }
}
