/*
 * Flags a node whose operand display text begins with a given instance data block name, and
 * reports AccessToInstanceDataBlock. The check is switched off entirely when the constructor is
 * told the instance data block exists, and then every node passes with Unknown feedback. Both
 * settings are fixed at construction.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.NetworkChecks.Checks
{
    internal class CheckIllegalInstanceDBAccess : INetworkElementCheck
    {
        private bool InstanceDBExistent { get; set; }
        private string InstanceDBName { get; set; }

        public CheckIllegalInstanceDBAccess(bool instanceDBExistent, string instanceDBName)
        {
            InstanceDBExistent = instanceDBExistent;
            InstanceDBName = instanceDBName;
        }

        public bool ContainsIllegalElement(IFLDNode node, out global::Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag.InitValueAcquisitionFeedback initValueAcquisitionFeedback)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }
            initValueAcquisitionFeedback = global::Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag.InitValueAcquisitionFeedback.Unknown;

            // When the instance data block exists, no operand is inspected and InstanceDBName is
            // never used.
            if (InstanceDBExistent)
            {
                return false;
            }
            bool illegalLanguageElementFound = IsInstanceDBAccess(node, InstanceDBName);
            if (illegalLanguageElementFound)
            {
                initValueAcquisitionFeedback = global::Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag.InitValueAcquisitionFeedback.AccessToInstanceDataBlock;
            }
            return illegalLanguageElementFound;
        }

        private static bool IsInstanceDBAccess(IFLDNode node, string instanceDBName)
        {
            // Matches on the prefix of the displayed operand text. A missing reference, operand or
            // display text makes the null-conditional chain yield null, which compares unequal to
            // true, so the result is false rather than an exception. Example: with the name "DB1",
            // an operand displayed as "DB1.Count" is flagged.
            if (node?.GetFLDRef()?.Operand?.Display()?.StartsWith(instanceDBName) == true)
            {
                return true;
            }
            return false;
        }
    }
}
