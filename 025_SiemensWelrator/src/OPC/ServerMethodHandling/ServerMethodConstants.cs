/*
 * Holds fixed strings for server method handling, grouped into nested static classes by kind: data
 * type names, a section name, and variable names. Each value is a compile-time constant, so
 * renaming a value changes every place that compares against it.
 */
namespace Siemens.Welrator.OPC.ServerMethodHandling
{
    internal static class ServerMethodConstants
    {
        internal static class Datatype
        {
            internal const string MultiSFB = "Multi_SFB";
            internal const string Struct = "Struct";
            internal const string UDT = "Block_UDT";

            /// <summary>
            /// These two type names are the instance variable names in VariableName without the
            /// trailing _Instance.
            /// </summary>
            internal const string ServerMethodPre = "OPC_UA_ServerMethodPre";
            internal const string ServerMethodPost = "OPC_UA_ServerMethodPost";
        }

        internal static class Section
        {
            internal const string Static = "Static";
        }

        internal static class VariableName
        {
            // server method: we need <datatype>
            internal const string Pre = "OPC_UA_ServerMethodPre_Instance";
            internal const string Post = "OPC_UA_ServerMethodPost_Instance";

            // member of every pre and post block -> not identified by datatype
            internal const string InParameter = "UAMethod_InParameters";
            internal const string OutParameter = "UAMethod_OutParameters";
        }
    }
}
