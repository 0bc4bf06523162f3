using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Analysis.DOLExternal.BlockApi;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.ExpImpl;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService
{
    /// <summary>
    /// Implementation of the interface for a sequence of statements.
    /// </summary>
    internal class Sequence : ISequence
    {
        /// <summary>
        /// The handler function for setting the lifetime end.
        /// </summary>
        SetLifetimeEndHandler m_SetLifetimeEndHandler;
        
        /// <summary>
        /// One shared empty enumeration is used whenever no statements are passed, so Statements is
        /// never null.
        /// </summary>
        static readonly IEnumerable<IPlusStatement> s_EmptyEnumeration = Enumerable.Empty<IPlusStatement>();
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Sequence"/> class.
        /// </summary>
        /// <param name="statements">The statements.</param>
        /// <param name="needLifeTimeEnd">The identifiers with need lifetime end.</param>
        /// <param name="onSetEndLifetime">Handler to be called when a statement gets end lifetime</param>
        public Sequence(IEnumerable<IPlusStatement> statements = null, IEnumerable<IIdent> needLifeTimeEnd = null, Action<IPlusStatement> onSetEndLifetime = null)
        {
            // The handler is always created, even with both arguments null, so the first
            // SetLifeTimeEnd call succeeds and only a second call throws.
            m_SetLifetimeEndHandler = new SetLifetimeEndHandler(needLifeTimeEnd, onSetEndLifetime);
            Statements = statements ?? s_EmptyEnumeration;
        }

        /// <summary>
        /// Gets the statements.
        /// </summary>
        public IEnumerable<IPlusStatement> Statements { get; private set; }
        
        /// <summary>
        /// Sets the life time end for the specified statement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public void SetLifeTimeEnd(IPlusStatement statement)
        {
            if (statement == null)
            {
                throw new ArgumentNullException("statement");
            }
            
            if (m_SetLifetimeEndHandler == null)
            {
                throw new InvalidOperationException("It is not allowed to call this SetLifeTimeEnd more than once.");
            }
            
            m_SetLifetimeEndHandler.Do(statement);
            // Clearing the handler makes this a one-shot operation; a second call hits the
            // InvalidOperationException above.
            m_SetLifetimeEndHandler = null;
        }
        
        /// <summary>
        /// Holds the identifiers whose lifetime ends and an optional callback until the owning
        /// sequence knows its final statement.
        /// </summary>
        class SetLifetimeEndHandler
        {
            readonly IEnumerable<IIdent> m_NeedLifeTimeEnd;
            readonly Action<IPlusStatement> m_OnSetLifeTimeEnd;
            
            public SetLifetimeEndHandler(
                IEnumerable<IIdent> needLifeTimeEnd,
                Action<IPlusStatement> onSetLifeTimeEnd)
            {
                m_NeedLifeTimeEnd = needLifeTimeEnd;
                m_OnSetLifeTimeEnd = onSetLifeTimeEnd;
            }
            
            public void Do(IPlusStatement statement)
            {
                if (m_NeedLifeTimeEnd != null)
                {
                    // Duplicates are removed first so each identifier gets only one
                    // end-of-lifetime mark on the statement.
                    var identsNeedLifeTimeEndDistinct = new HashSet<IIdent>(m_NeedLifeTimeEnd);
                    
                    foreach (IIdent toBeReleased in identsNeedLifeTimeEndDistinct)
                    {
                        statement.AddEndLifetime(toBeReleased);
                    }
                }
                
                // The callback runs after the identifiers are attached, so it sees the statement
                // with its lifetime ends already added.
                if (m_OnSetLifeTimeEnd != null)
                {
                    m_OnSetLifeTimeEnd(statement);
                }
            }
        }
    }
}
