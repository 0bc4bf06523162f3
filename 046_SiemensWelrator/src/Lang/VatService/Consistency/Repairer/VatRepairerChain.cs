/*
 * Combines several repairers into one by running them in the order they were added. Check always
 * consults every repairer and joins all their messages, while both Repair overloads stop at the
 * first repairer that reports failure. The list is filled through Add and is never cleared.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using System.Text;

namespace Siemens.Welrator.Lang.VatService.Consistency.Repairer
{
    internal class VatRepairerChain : IVatRepairer, IVatRepairerChain
    {
        IList<IVatRepairer> m_Repairers = new List<IVatRepairer>();

        /// <summary>
        /// <see cref="IVatRepairer.Check(out string)"/>
        /// </summary>
        public bool Check(out string message)
        {
            // Starting at true lets an empty chain pass with an empty message. The
            // non-short-circuiting &= keeps calling later repairers after one fails, so every
            // message is collected.
            bool result = true;
            StringBuilder combinedMessage = new StringBuilder();
            foreach (IVatRepairer repairer in m_Repairers)
            {
                result &= repairer.Check(out var evaluationMessage);
                combinedMessage.Append(evaluationMessage);
            }

            message = combinedMessage.ToString();
            return result;
        }

        /// <summary>
        /// <see cref="IVatRepairer.Repair()"/>
        /// </summary>
        public bool Repair()
        {
            foreach (IVatRepairer repairer in m_Repairers)
            {
                // Returning at the first failure leaves the later repairers unrun. An empty chain
                // returns true.
                if (!repairer.Repair())
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// <see cref="IVatRepairer.Repair(out string)"/>
        /// </summary>
        public bool Repair(out string message)
        {
            message = null;

            foreach (var repairer in m_Repairers)
            {
                // The messages of all repairers run are concatenated. An empty chain yields
                // null and true.
                bool repaired = repairer.Repair(out var repairMessage);
                message = message == null ? repairMessage : message + repairMessage;
                if (!repaired)
                {
                    return false;
                }
            }

            return true;
        }
        
        /// <inheritdoc/>
        public void Add(IVatRepairer repairer)
        {
            m_Repairers.Add(repairer);
        }

    }
}
