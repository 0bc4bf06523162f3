using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.ObjectFrame;
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.SwTarget;
using System.Linq;

namespace Siemens.Welrator.Lang.Blocks.DOL.OB
{
    internal static class OBEventUtil
    {
        /// <summary>
        /// Provides the list of all possible application cycle times from hardware configuration model. Needs Tricache refresh!
        /// </summary>
        /// <param name="block">Processed block.</param>
        public static List<float> GetApplicationCycles(IBlock block)
        {
            if (block == null)
                return new List<float>();

            // The PIP list is derived from the block, so callers need only pass the block.
            List<uint> pipList = OBEventUtilities.GetPipList(block);
            return HwcnUtilities.GetPossAppCycles(block, pipList);
        }

        /// <summary>
        /// Provides and sets CACF information from hardware configuration model according to the processing block.
        /// DLC State affected will be set if new computed CACF value differs from old (currently stored) one.
        /// </summary>
        /// <param name="block">Processed block.</param>
        /// <param name="applCycle">Application cycle in ms.</param>
        /// <param name="withinCompile">Flag if this algorithm is called from compiler during download (information for hwcn: controller application in SF/H switchover scenario)</param>
        /// <param name="currentCacf">CACF attribute assigned to given block.</param>
        public static int GetCacfFromHwcn(IBlock block, float applCycle, bool withinCompile, object currentCacf)
        {
            // The block is dereferenced here and in the change check below without a null test,
            // unlike GetApplicationCycles.
            List<uint> pipList = OBEventUtilities.GetPipList(block);
            int cacf = HwcnUtilities.GetCacf(block, applCycle, withinCompile, pipList);

            // A download is flagged only when a CACF was already stored and differs from the new
            // value; a first assignment with null does not flag one. A failed computation returns
            // 0, which also counts as a change when the stored value is non-zero.
            if (currentCacf != null && ((int)currentCacf != cacf))
            {
                ICoreObject controller = block.PLC.ControllerTarget;
                controller.LoadDlc<Siemens.Automation.DomainServices.ICompileLoadAttributes>("Siemens.Automation.DomainServices.LoadService.LoadCommands").SetHwSwDownloadRequired(controller);
            }

            return cacf;
        }

        /// <summary>
        /// Sets application cycle and CACF information from hardware configuration model for processing block.
        /// DLC State affected will be set (in called method) if new computed CACF value differs from old (currently stored) one.
        /// </summary>
        /// <param name="block">Processing block.</param>
        /// <param name="applCycle">Application cycle in ms.</param>
        /// <param name="withinCompile">Flag if this algorithm is called from compiler during download (information for hwcn: controller application in SF/H switchover scenario)</param>
        /// <param name="currentCacf">Current CACF value.</param>
        public static void SetApplicationCycleAndCacf(IBlock block, float applCycle, bool withinCompile, object currentCacf)
        {
            // The CACF is computed before anything is written, so the download flag reflects the
            // old stored value against the new one.
            int cacf = GetCacfFromHwcn(block, applCycle, withinCompile, currentCacf);

            ((IExpandoAttributeAccess)block).SetExpandoBlockAttribute(Constants.SyncCycleObApplCycle, applCycle);
            ((IExpandoAttributeAccess)block).SetExpandoBlockAttribute(Constants.SyncCycleObCacf, cacf);
        }

        /// <summary>
        /// Gets the smallest application cycle time for given block instance from hardware configuration model.
        /// </summary>
        /// <param name="block">Processed block.</param>
        /// <param name="applCycle">Application cycle in ms.</param>
        public static bool GetSmallestApplicationCycle(IBlock block, out float applCycle)
        {
            bool result = false;
            applCycle = 0;

            List<float> possibleCycles = OBEventUtil.GetApplicationCycles(block);
            // With no possible cycles, false is returned and the out value stays 0.
            if(possibleCycles.Count == 0)
            {
                return result;
            }

            float smallestCycle = float.MaxValue;

            foreach (float possCycle in possibleCycles)
            {
                // Using <= instead of < does not change the result; the minimum is the same. For
                // example, cycles 2, 1 and 1 give 1.
                if (possCycle <= smallestCycle)
                {
                    smallestCycle = possCycle;
                }
            }

            applCycle = smallestCycle;

            return true;
        }

        /// <summary>
        /// Looks up the OB type in the PLC's type table by the subtype with its prefix removed;
        /// returns null when the PLC or the table is missing.
        /// </summary>
        public static IOBTypeInternal GetOBType(this IIECPLObject obInstance)
        {
            if (obInstance == null)
                throw new ArgumentNullException(nameof(obInstance));

            string subType = GetObSubtype(obInstance);
            return (IOBTypeInternal)obInstance.PLC?.MDD.OBTypes?[subType];
        }

        private static string GetObSubtype(IIECPLObject obInstance)
        {
            string subType = obInstance.Subtype;
            // Keeps the text after the first dot, so "A.B" gives "B". When there is no dot,
            // IndexOf returns -1 and the whole subtype is kept.
            return subType.Substring(subType.IndexOf('.') + 1);
        }
    }
}
