using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.PlcLanguages.VatService.AccessControl
{
    /// <summary>
    /// Tells that an operation operates on a coreobject, maybe including its children
    /// </summary>
    class ModifyWithTriggerToken
    {
        /// <summary>
        /// Separates the table id from each line id in StringValue. Ids must not contain '_', or
        /// Create(string) splits them into extra line ids.
        /// </summary>
        const char s_Seperator = '_';             // char that separates line ids from tableid in token

        string m_TableId;
        IEnumerable<string> m_LineIds;

        private ModifyWithTriggerToken(string tableId, IEnumerable<string> lineIds = null)
        {
            m_TableId = tableId;
            m_LineIds = lineIds;
        }

        /// <summary>
        /// Creates an instance of this class from a given string token
        /// </summary>
        /// <param name="stringToken">string representation of this instance's token</param>
        public static ModifyWithTriggerToken Create(string stringToken)
        {
            if (String.IsNullOrEmpty(stringToken))
                throw new ArgumentNullException("stringToken");

            // Empty parts are kept: "T_a_b" gives table "T" and lines "a", "b", and "T_" gives
            // table "T" and one empty line id.
            string[] splittedObjectIds = stringToken.Split(new char[] { s_Seperator });

            string tableId = splittedObjectIds[0];
            List<string> lineIds = null;

            // With only a table id, LineIds stays null, not empty, so StringValue gives back the
            // bare table id.
            if (splittedObjectIds.Length > 1)
            {
                lineIds = new List<string>();
                for (int i = 1; i < splittedObjectIds.Length; i++)
                {
                    lineIds.Add(splittedObjectIds[i]);
                }
            }

            return new ModifyWithTriggerToken(tableId, lineIds);
        }

        /// <summary>
        /// Creates an instance of this class from a coreobject of a variable table
        /// </summary>
        public static ModifyWithTriggerToken Create(ICoreObject tableCoreObject, IEnumerable<IVarLineStorage> lines = null)
        {
            if (tableCoreObject == null)
                throw new ArgumentNullException("tableCoreObject");

            // Only variable table objects are accepted.
            if (!tableCoreObject.IsTypeOf(VarTableData.FullName))
                throw new ArgumentException("Cannot create ModifyWithTriggerToken for object type " + tableCoreObject.GetType(), "tableCoreObject");

            List<string> lineIds = null;
            // Null lines leave LineIds null. An empty collection gives an empty list. Either way
            // StringValue is the table id alone.
            if (lines != null)
            {
                lineIds = new List<string>();
                foreach (IVarLineStorage line in lines)
                    lineIds.Add(line.UId.ToString());
            }

            return new ModifyWithTriggerToken(tableCoreObject.Id.ToString(), lineIds);
        }


        /// <summary>
        /// string representation of the token
        /// </summary>
        public string StringValue
        {
            // Table "T" with lines "a" and "b" gives "T_a_b", which Create(string) parses back
            // into the same parts.
            get { return m_TableId + GetLineIdsAsString(); }
        }

        public string TableId
        {
            get { return m_TableId; }
        }

        public IEnumerable<string> LineIds
        {
            get { return m_LineIds; }
        }

        private string GetLineIdsAsString()
        {
            if (m_LineIds == null)
                return String.Empty;

            StringBuilder builder = new StringBuilder();
            foreach (string id in m_LineIds)
            {
                builder.Append(s_Seperator);
                builder.Append(id);
            }

            return builder.ToString();
        }
    }
}
