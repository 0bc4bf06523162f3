/*
 * Gathers OPC UA server-method variables from block structure items and groups them by the full
 * quoted name of their parent, then exports each group. A variable is accepted only if its name is
 * one of four fixed names, it lies in the Static section and its data type fits the role the name
 * gives it; accepted variables are added to their group with that role. Export hands each group
 * and the command arguments to the exporter, resets the exporter after each group, and then
 * empties the collection. Collection therefore has to come before Export, and a second Export
 * writes nothing unless new variables were collected.
 */
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.OPC.ServerMethodHandling;

namespace Siemens.Welrator.OPC.ServerMethodHandling
{
    public class UAMethodDataCollector : IUAMethodDataCollector
    {
        /// <summary>
        /// One group per parent, keyed by the parent's full quoted name.
        /// </summary>
        private Dictionary<string, IUAMethodSetData> m_UAMethodImplementations;

        private readonly NameObjectCollection m_CommandArgs;

        public UAMethodDataCollector(NameObjectCollection commandArgs)
        {
            m_UAMethodImplementations = new Dictionary<string, IUAMethodSetData>();
            m_CommandArgs = commandArgs;
        }

        /// <summary>
        /// Number of groups collected so far; it returns to 0 after Export.
        /// </summary>
        public int countOfPossibleMethods => m_UAMethodImplementations.Count;

        void IUAMethodDataCollector.CollectMethodImplementations(IStructureItem uamVariable)
        {
            ServerMethodVariableType? serverMethodVariableType;
            // Variables that fail any check are skipped without error, so any structure item may
            // be passed in.
            if (!IsServerMethodVariable(uamVariable, out serverMethodVariableType))
            {
                return;
            }
            IUAMethodSetData uAMethodData = GetUAMethodData(uamVariable);
            // The role is non-null here because the name check succeeded.
            uAMethodData.AddMethodVariable(uamVariable, serverMethodVariableType.Value);
        }

        void IUAMethodDataCollector.Export(XmlWriter xmlWriter, IUAMethodExporter methodExporter)
        {
            foreach (KeyValuePair<string, IUAMethodSetData> uAMethodImplementation in m_UAMethodImplementations)
            {
                methodExporter.Export(xmlWriter, uAMethodImplementation.Key, uAMethodImplementation.Value as IUAMethodGetData, m_CommandArgs);
                // The exporter keeps node state in fields, so it is reset after every group before
                // the next one is exported.
                methodExporter.CleanUp();
            }
            Cleanup();
        }

        private void Cleanup()
        {
            m_UAMethodImplementations.Clear();
        }

        /// <summary>
        /// Checks run in the order name, section, type; the type check needs the role set by the
        /// name check.
        /// </summary>
        private bool IsServerMethodVariable(IStructureItem uamVariable, out ServerMethodVariableType? serverMethodVariableType)
        {
            if (!ValidateVariableNameAndEvaluateVariableType(uamVariable, out serverMethodVariableType))
            {
                return false;
            }

            if (!IsStaticSectionVariable(uamVariable))
            {
                return false;
            }

            if (!IsValidDatatype(uamVariable, serverMethodVariableType.Value))
            {
                return false;
            }
            return true;
        }

        private bool ValidateVariableNameAndEvaluateVariableType(IStructureItem uamVariable, out ServerMethodVariableType? typeOfVariable)
        {
            bool result = true;
            // Example: a member named "UAMethod_InParameters" gets the InParameter role; any other
            // name is rejected with a null role.
            switch (uamVariable.Name)
            {
                case "OPC_UA_ServerMethodPre_Instance":
                    typeOfVariable = ServerMethodVariableType.Pre;
                    break;
                case "OPC_UA_ServerMethodPost_Instance":
                    typeOfVariable = ServerMethodVariableType.Post;
                    break;
                case "UAMethod_InParameters":
                    typeOfVariable = ServerMethodVariableType.InParameter;
                    break;
                case "UAMethod_OutParameters":
                    typeOfVariable = ServerMethodVariableType.OutParameter;
                    break;
                default:
                    typeOfVariable = null;
                    result = false;
                    break;
            }

            return result;
        }

        private bool IsStaticSectionVariable(IStructureItem uamVariable)
        {
            return uamVariable.GetSection() == "Static";
        }

        private bool IsValidDatatype(IStructureItem uamVariable, ServerMethodVariableType typeOfVariable)
        {
            bool result = false;
            // Pre and Post instances must be multi-instance SFBs of the matching system type; in
            // and out parameters may be a Struct, a block UDT or a block SDT.
            string text = uamVariable.DataType.CtsDataType.RealName();
            switch (typeOfVariable)
            {
                case ServerMethodVariableType.Pre:
                    result = text == "Multi_SFB" && uamVariable.GetDataTypeNameForStructureType(false) == "OPC_UA_ServerMethodPre";
                    break;
                case ServerMethodVariableType.Post:
                    result = text == "Multi_SFB" && uamVariable.GetDataTypeNameForStructureType(false) == "OPC_UA_ServerMethodPost";
                    break;
                default:
                    result = text == "Struct" || text == "Block_UDT" || text.IsBlockSDT();
                    break;
            }

            return result;
        }

        private IUAMethodSetData GetUAMethodData(IStructureItem uamVariable)
        {
            IUAMethodSetData uAMethodData = null;
            string key = ExtractBrowsePath(uamVariable);
            // The first variable seen for a parent creates the group, and later variables under
            // the same parent join it.
            m_UAMethodImplementations.TryGetValue(key, out uAMethodData);
            if (uAMethodData == null)
            {
                uAMethodData = new UAMethodData();
                m_UAMethodImplementations.Add(key, uAMethodData);
            }

            return uAMethodData;
        }

        private string ExtractBrowsePath(IStructureItem uamVariable)
        {
            // Siblings share one parent path, so the Pre and Post instances and the parameter
            // structures of one parent land in one group.
            return uamVariable.Parent.GetFullQuotedNameWithParents();
        }
    }
}
