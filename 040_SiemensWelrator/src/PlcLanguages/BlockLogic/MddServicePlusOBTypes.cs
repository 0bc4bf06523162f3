/*
 * Lists the OB numbers that support online soft-command execution for non-classic controllers,
 * using the property set last given to Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class MddServicePlusOBTypes : IMDDServiceOBTypes
    {
        protected IMddProperties m_Mdd;

        internal MddServicePlusOBTypes(IMddProperties mddProperties)
        {
            // The constructor goes through the virtual Update, so an override runs before the
            // derived constructor body.
            Update(mddProperties);
        }

        public IEnumerable<int> OnlineSupportedSoftCmdExecutionObNumbers
        {
            get
            {
                if (m_Mdd.TryGetProperty<string>("CmdExecOnlineSupportedOBTypes", out string csv))
                {
                    // The getter splits the value on ';', turns entries that fail to parse into 0
                    // and then drops every 0. For example, "78;abc;0;82" yields 78 and 82, and an
                    // empty string yields an empty sequence rather than the fallback.
                    return csv.Split(';').Select(s =>
                    {
                        int.TryParse(s, out int parsed);
                        return parsed;
                    }).Where(o => o != 0);
                }

                // if property is not present, fall back to OB 78
                return Enumerable.Repeat(78, 1);
            }
        }

        /// <summary>
        /// Updates the MDD-Service with the given MDD-Properties
        /// </summary>
        public virtual void Update(IMddProperties mddProperties)
        {
            // The new property set replaces the old one, and the next get reads from it.
            m_Mdd = mddProperties;
        }
    }
}
