/*
 * Runs the language-specific checks registered for code blocks. CheckObject resolves the
 * block-logic object through the services and skips it when it is missing or ignored. Otherwise,
 * for each compile unit, every ICompileUnitCheck registered under that unit's programming language
 * is run, and all their flags are ORed into one CheckResult.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.Lang.UserInputHandling.CheckRepair
{
    internal class CodeBlockCheck : IObjectCheck
    {
        internal interface IServices
        {
            [NotNull]
            ILookup<ProgrammingLanguage, ICompileUnitCheck> CompileUnitChecks { get; }

            [CanBeNull]
            IBlock GetBlockBL([NotNull] ICoreObject blockCoreObject);

            bool IgnoreIecplObject([NotNull] IIECPLObject iecplObject);
        }

        #region Construction

        private readonly IServices m_Services;

        public CodeBlockCheck([NotNull] IServices services)
        {
            if (services == null)
            {
                throw new ArgumentNullException("services");
            }

            m_Services = services;
        }
        #endregion

        #region Implementation of ICheck

        public IEnumerable<TypeId> Responsibilities
        {
            // Only code blocks are handled, because only they carry compile units.
            get { return new[] { CodeBlockData.TypeId }; }
        }

        public CheckResult CheckObject(ICoreObject objectToCheck)
        {
            CheckResult result = CheckResult.None;

            IBlock block = m_Services.GetBlockBL(objectToCheck);

            if (block != null && !m_Services.IgnoreIecplObject(block))
            {
                foreach (var stmList in block.CompileUnits)
                {
                    // Checkers are selected per compile unit, so a block mixing languages gets
                    // each unit checked by its own language's checkers.
                    foreach (var checker in m_Services.CompileUnitChecks[stmList.ProgrammingLanguage])
                    {
                        // Results from all units and checkers accumulate, so a single finding
                        // anywhere is reflected in the block's result.
                        result |= checker.CheckCompileUnit(stmList);
                    }
                }
            }

            return result;
        }
        #endregion
    }
}
