/*
 * Carries five per-range limits read from an MDD service's edit attributes, plus two shared
 * presets: one with every limit at zero and one with every limit at MaxValue, which FromMddService
 * returns when no service is given. The constructor is private, so instances come only from these
 * presets or FromMddService.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag
{
    internal sealed class MddTagInfo
    {
        /// <summary>
        /// Integer division gives 268435455, minus one 268435454; a byte offset at this limit times
        /// 8 plus 7 is 2147483639, still within int.
        /// </summary>
        const int MaxValue = Int32.MaxValue / 8 - 1;

        internal static readonly MddTagInfo NoLimitsInstance = new MddTagInfo(
            maxI: MaxValue,
            maxQ: MaxValue,
            maxM: MaxValue,
            maxT: MaxValue,
            maxC: MaxValue
        );

        internal static readonly MddTagInfo ZeroInstance = new MddTagInfo(
            maxI: 0,
            maxQ: 0,
            maxM: 0,
            maxT: 0,
            maxC: 0
        );

        public int MaxI { get; }
        public int MaxQ { get; }
        public int MaxM { get; }
        public int MaxT { get; }
        public int MaxC { get; }

        /// <summary>
        /// If mddService is null: NoLimitsInstance is returned.
        /// </summary>
        internal static MddTagInfo FromMddService(IMDDService mddService)
        {
            if (mddService == null)
            {
                return NoLimitsInstance;
            }
            // Reads EditAttributes once per limit and keeps the values as they are at this call;
            // later changes on the service do not reach this instance.
            return new MddTagInfo(maxI: mddService.EditAttributes.MaxI, maxQ: mddService.EditAttributes.MaxQ, maxM: mddService.EditAttributes.MaxM, maxT: mddService.EditAttributes.MaxT, maxC: mddService.EditAttributes.MaxC);
        }

        private MddTagInfo(int maxI, int maxQ, int maxM, int maxT, int maxC)
        {
            MaxI = maxI;
            MaxQ = maxQ;
            MaxM = maxM;
            MaxT = maxT;
            MaxC = maxC;
        }
    }
}
