/*
 * Finds idents whose stored AccessedArea differs from the parameter area derived from their
 * member, then either reports or corrects them. CheckInternal scans global accesses whose RefId is
 * absent from the injected check-result dictionary, then all interface accesses, and collects each
 * wrong ident with its expected area. Check reports only whether that collection is empty and can
 * log each entry. Repair reruns the scan without logging and writes the expected areas back inside
 * one ident-manager transaction. The check-result dictionary is only read here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using ISimaticStorage = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    /// <summary>
    /// Check and repair logic for accessed area of globalAccess.
    /// </summary>
    internal sealed class CheckRepairAccessedArea
    {
        private readonly IIdentManager m_IdentManager;
        private readonly IIdentManagerConsistencyLogger m_ConsistencyLogger;
        /// <summary>
        /// Only keys are consulted, through ContainsKey on an ident's RefId. Any ident listed here
        /// is excluded from the member-based check.
        /// </summary>
        private readonly IDictionary<int, IdentCheckResult> m_CheckResult;

        public CheckRepairAccessedArea(
            IIdentManager identManager, 
            IIdentManagerConsistencyLogger consistencyLogger, 
            IDictionary<int, IdentCheckResult> checkResult)
        {
            // All three dependencies are rejected when null, so the other methods use them without
            // checks.
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }

            if (consistencyLogger == null)
            {
                throw new ArgumentNullException("consistencyLogger");
            }

            if (checkResult == null)
            {
                throw new ArgumentNullException("checkResult");
            }

            m_IdentManager = identManager;
            m_ConsistencyLogger = consistencyLogger;
            m_CheckResult = checkResult;
        }

        /// <summary>
        /// With logErrors false the scan is identical but silent; the result is true only when no
        /// ident was collected.
        /// </summary>
        public bool Check(bool logErrors = true)
        {
            IDictionary<ISimaticStorage, ParameterArea> result = CheckInternal(logErrors);

            return result.Count == 0;
        }

        private IDictionary<ISimaticStorage, ParameterArea> CheckInternal(bool logErrors)
        {
            // Maps each wrong ident to the area it should have; Repair writes these values back.
            var identsWithWrongAccessedArea = new PEDictionary<ISimaticStorage, ParameterArea>();

            // global accesses

            foreach (GlobalAccess gloAccess in m_IdentManager.GetIdentsByType(typeof(IGlobalAccess)).Cast<GlobalAccess>().Where((Func<GlobalAccess, bool>)IdentCanBeChecked))
            {
                // Global accesses listed in m_CheckResult were already filtered out in the loop
                // source. An ident returned for IGlobalAccess that is not a GlobalAccess makes
                // Cast throw InvalidCastException.
                CheckResult checkResult = CheckMemberFromGlobalAccess(gloAccess);

                if (checkResult.NeedsToBeRepaired)
                {
                    identsWithWrongAccessedArea.Add(gloAccess, checkResult.ExpectedParameterArea);
                }
            }

            // interface accesses

            foreach (IInterfaceAccess iface in m_IdentManager.GetIdentsByType(typeof(IInterfaceAccess)).Cast<IInterfaceAccess>())
            {
                // Interface accesses are not pre-filtered. CheckParameterAreaOfInterfaceAccess
                // applies the classic-block rule first and only then IdentCanBeChecked.
                CheckResult checkResult = CheckParameterAreaOfInterfaceAccess(iface);

                if (checkResult.NeedsToBeRepaired)
                {
                    identsWithWrongAccessedArea.Add(iface, checkResult.ExpectedParameterArea);
                }
            }

            // Logging runs after both scans, so each collected ident is logged once with its
            // current and expected area.
            if (logErrors)
            {
                foreach (var errorEntry in identsWithWrongAccessedArea)
                {
                    // The cast to WelratorStorage assumes every collected access derives from it;
                    // an access that does not would throw here.
                    m_ConsistencyLogger.LogCheckError_AccessedArea(errorEntry.Key.RefId, errorEntry.Key.GetType().Name, ((SimaticStorage)errorEntry.Key).AccessedArea.ToString(), errorEntry.Value.ToString());
                }
            }

            return identsWithWrongAccessedArea;
        }

        public bool Repair()
        {
            // Runs the scan silently, so a repair run logs repairs rather than check errors.
            IDictionary<ISimaticStorage, ParameterArea> identsWithWrongAccessedArea = CheckInternal(false);
            // Nothing is wrong, so the method returns without opening a transaction.
            if (identsWithWrongAccessedArea.Count == 0)
            {
                return true;
            }

            // All corrections happen inside one transaction, which the using block disposes after
            // the last write.
            using (m_IdentManager.OpenTransaction())
            {
                foreach (var wrongIdent in identsWithWrongAccessedArea)
                {
                    var identToRepair = (SimaticStorage) wrongIdent.Key;

                    // The old area is captured before the overwrite so that the log can show both
                    // values.
                    var wrongParameterArea = identToRepair.AccessedArea;
                    identToRepair.AccessedArea = wrongIdent.Value; // expected value

                    m_ConsistencyLogger.LogRepairSuccess_AccessedArea(identToRepair.RefId, identToRepair.GetType().Name, identToRepair.AccessedArea.ToString(), wrongParameterArea.ToString());
                }
            }

            // Repair returns true on both paths; problems during the writes surface only as
            // exceptions.
            return true;
        }

        private static CheckResult CheckMemberFromGlobalAccess(GlobalAccess gloAccess)
        {
            // Without a resolved member no expected area can be derived, so the access is
            // accepted.
            IMember member = gloAccess.GetMember();
            if (member == null)
            {
                return CheckResult.Ok(); // Dead end
            }

            ParameterArea tempPa = gloAccess.AccessedArea;

            // The as-cast yields null when the block ident is not a TypeOperand, and that null is
            // passed on to GetRemanence.
            var blockIdent = gloAccess.GetBlockIdent() as TypeOperand;
            ParameterArea memberPa = BlockAccess.GetRemanence(member, blockIdent);

            // Example: if the stored area is NotDefined and GetRemanence yields Temporary, the
            // result is Fail(Temporary), and Repair then sets Temporary.
            if (memberPa == tempPa)
            {
                return CheckResult.Ok();
            }

            return CheckResult.Fail(memberPa);
        }


        private CheckResult CheckParameterAreaOfInterfaceAccess(IInterfaceAccess interfaceAcc)
        {
            IMember member = interfaceAcc.GetMember();
            IAccessObject[] accObjects = interfaceAcc.AccessObjects;

            // Both conditions are required. A null member whose access objects are null or empty
            // goes on to the classic-block test.
            if (member == null && accObjects != null) // Accesses to "Temp" are still unresolved
            {
                return CheckResult.Ok();
            }

            ParameterArea acessedArea;
            // This rule comes before IdentCanBeChecked, so even an ident listed in m_CheckResult
            // is expected to be Temporary when it is an absolute access in a non-optimized block.
            if (IsAbsoluteAccessWithinClassicBlock(accObjects, (IBaseIdentManagerPrivate)interfaceAcc.IdentManager)) // Rule PARAM-0501 applies to ALL absolute addresses within classic block
            {
                acessedArea = ParameterArea.Temporary;
            }
            else if (IdentCanBeChecked(interfaceAcc))
            {
                // A null member can reach this point only in an optimized block with null or empty
                // access objects, and then yields NotDefined.
                acessedArea = CheckMemberFromInterfaceAccess(member);
            }
            else
            {
                // Listed idents that do not fall under the classic-block rule keep whatever area
                // they have.
                return CheckResult.Ok();
            }

            ParameterArea tempPa = interfaceAcc.AccessedArea;
            if (acessedArea == tempPa)
            {
                return CheckResult.Ok();
            }

            return CheckResult.Fail(acessedArea);
        }

        private ParameterArea CheckMemberFromInterfaceAccess(IMember member)
        {
            if (member == null) // There are accesses whose member is NULL because they are "Not Resolved"
                return ParameterArea.NotDefined;

            return MemberUtilities.GetRemanenceForCompiler(member);
        }

        private static bool IsAbsoluteAccessWithinClassicBlock(IAccessObject[] accessObjects, IBaseIdentManagerPrivate baseIdentManager)
        {
            // Example: a non-optimized block with an empty access-object array gives true, while
            // an optimized block gives false whatever the access objects are.
            return !baseIdentManager.Context.Block.IsOptimizedBlock && // Only classic blocks
                   (accessObjects == null || !accessObjects.Any()); // All absolute addresses
        }

        private bool IdentCanBeChecked(ISimaticStorage welratorStorage) // Checks if the AccessedArea of that IWelratorStorage was not set or wrongly by a run BEFORE the Fix for PCRO8-12438: IWelratorStorage.AccessedArea Should Not Be Set By CSI AnyVarReader Run
        {
            // The RefId is the only criterion; the stored IdentCheckResult value is never
            // examined.
            return !m_CheckResult.ContainsKey(welratorStorage.RefId);
        }

        /// <summary>
        /// Return structure of logic for checking accessed area.
        /// </summary>
        private sealed class CheckResult
        {
            /// <summary>
            /// True only for results built by Fail. Ok pairs false with NotDefined, and that area
            /// is never used because only failing results are collected.
            /// </summary>
            internal bool NeedsToBeRepaired { get; }
            internal ParameterArea ExpectedParameterArea { get; }

            private CheckResult(bool needsToBeRepaired, ParameterArea expectedParameterArea)
            {
                NeedsToBeRepaired = needsToBeRepaired;
                ExpectedParameterArea = expectedParameterArea;
            }

            internal static CheckResult Ok()
            {
                return new CheckResult(false, ParameterArea.NotDefined);
            }

            internal static CheckResult Fail(ParameterArea expectedParameterArea)
            {
                return new CheckResult(true, expectedParameterArea);
            }
        }
    }
}
