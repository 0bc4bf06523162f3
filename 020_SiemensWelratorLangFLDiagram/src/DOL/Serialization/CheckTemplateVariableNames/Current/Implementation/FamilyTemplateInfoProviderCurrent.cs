/*
 * Builds the list of template parameters that a gate-based part is expected to supply values for.
 * It looks up the part's gate in the gate library and takes the template parameter info of the
 * gate's family. For a switch gate it appends one multi-value string parameter per case, with the
 * count read from the part's own "Card" cardinality entry. The returned array is never null, so
 * callers can filter it directly.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableNames.Current.Implementation
{
    using System;
    using System.Linq;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Families;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    static class FamilyTemplateInfoProviderCurrent
    {
        /// <summary>
        /// Provides the family template info for a part.
        /// </summary>
        /// <param name="gateLib">Gate lib.</param>
        /// <param name="partData">Part data.</param>
        /// <returns>Family template info.</returns>
        public static IFamilyTemplateInfo[] GetFamilyTemplateInfo(IFLDGateLib gateLib, PartDataCurrent partData)
        {
            if (gateLib == null)
            {
                throw new ArgumentNullException("gateLib");
            }

            if (partData == null)
            {
                throw new ArgumentNullException("partData");
            }

            // If Get returns no gate, the family list falls back to empty and no switch entries
            // are added, so the part is checked against an empty library side.
            IFLDGate gate = gateLib == null ? null : gateLib.Get(partData.Gate);

            IFamilyTemplateInfo[] familyTemplateInfo = gate == null ? null : gate.Family.TemplateParameterInfo;
            if (familyTemplateInfo == null)
            {
                familyTemplateInfo = new IFamilyTemplateInfo[0];
            }

            IFamilyTemplateInfo[] ret = familyTemplateInfo;

            // Switch case entries are placed after the family's own entries.
            IFamilyTemplateInfo[] switchAdditionalTemplateInfo = GetAdditionalTemplateInfosForSwitch(gate, partData);

            if (switchAdditionalTemplateInfo != null && switchAdditionalTemplateInfo.Length != 0)
            {
                ret = ret.Concat(switchAdditionalTemplateInfo).ToArray();
            }

            return ret;
        }

        /// <summary>
        /// Returns null rather than an empty array when the gate is not a switch, when the part has
        /// no cardinalities, or when no entry is named exactly "Card"; the caller treats null and
        /// empty alike.
        /// </summary>
        private static IFamilyTemplateInfo[] GetAdditionalTemplateInfosForSwitch(IFLDGate gate, PartDataCurrent partData)
        {
            IFamilyTemplateInfo[] familyTemplateInfo = null;

            if (gate != null 
                && gate.Type == GateTypeInternal.SwitchGate 
                && partData != null 
                && partData.TemplateCardinalities != null 
                && partData.TemplateCardinalities.Count > 0)
            {
                int? cardinalities = null;
                // Only the first entry named "Card" counts, and the invariant-culture comparison
                // is case-sensitive, so "card" does not match.
                foreach (TemplateCardinalityCurrent tc in partData.TemplateCardinalities)
                {
                    if (string.Equals("Card", tc.Name, StringComparison.InvariantCulture))
                    {
                        cardinalities = tc.Cardinality;
                        break;
                    }
                }

                if (cardinalities.HasValue)
                {
                    // Example: a Card cardinality of 3 yields CASE0, CASE1 and CASE2, each of type
                    // ConstantStringMulti with an unknown position; a cardinality of 0 yields an
                    // empty array.
                    familyTemplateInfo = new IFamilyTemplateInfo[cardinalities.Value];
                    for (int i = 0; i < cardinalities.Value; i++)
                    {
                        familyTemplateInfo[i] = new FamilyTemplateInfo(TemplateType.ConstantStringMulti, TemplatePos.Unknown, "CASE" + i.ToString());
                    }
                }
            }

            return familyTemplateInfo;
        }
    }
}
