/*
 * Carries generated statements together with operands whose lifetime ends at a later statement.
 * SetLifetimeEnd must be called exactly once. It runs the stored release action against the given
 * statement, then clears the action, so a second call throws.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ValueConvert.Impl
{
    class Sequence : ISequence
    {
        private Action<IPlusStatement> m_OperandsToRelease;

        public IEnumerable<IPlusStatement> Statements { get; private set; }

        public Sequence(IEnumerable<IPlusStatement> statements, IEnumerable<IOperand> operandsToRelease = null)
        {
            if (statements == null)
            {
                throw new ArgumentNullException("statements");
            }
            Statements = statements;
            // With no operands, a do-nothing action is stored instead of null, because null is
            // reserved to mark that SetLifetimeEnd has already run.
            m_OperandsToRelease = operandsToRelease == null ? DoNothing : GetReleaseAction(operandsToRelease);
        }

        private Action<IPlusStatement> GetReleaseAction(IEnumerable<IOperand> operands)
        {
            // The operand list is captured here and used only when SetLifetimeEnd runs, not when
            // the Sequence is built.
            return delegate (IPlusStatement lifeTimeEndStatement)
            {
                MemberUtilities.ForEach<IOperand>(operands, lifeTimeEndStatement.AddEndLifetime);
            };
        }

        private static void DoNothing(IPlusStatement stmt)
        {
        }

        public void SetLifetimeEnd(IPlusStatement lifeTimeEndStatement)
        {
            if (lifeTimeEndStatement == null)
            {
                throw new ArgumentNullException("lifeTimeEndStatement");
            }
            if (m_OperandsToRelease == null)
            {
                throw new InvalidOperationException("It is not allowed to call SetLifetimeEnd second time");
            }
            m_OperandsToRelease(lifeTimeEndStatement);
            // Clearing the action makes a repeated call fail rather than register the lifetime
            // ends a second time.
            m_OperandsToRelease = null;
        }
    }
}
