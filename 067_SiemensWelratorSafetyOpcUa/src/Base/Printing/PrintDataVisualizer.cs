/*
 * Turns extracted values and data-type node ids into display strings, falling back to "---" when
 * nothing can be shown. Visualize appends an optional unit, and VisualizeDataType names only a few
 * builtin types.
 */
using System;
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.Safety.Tia.Workflow.Utilities;

namespace Siemens.Welrator.Safety.OpcUa.Base.Printing
{
    public class PrintDataVisualizer
    {
        public const string NA = "---";
        public const string True = "True";
        public const string False = "False";

        public string Visualize(object extractedValue, string unit = null)
        {
            var toString = extractedValue?.ToString();
            // A null value or empty text yields NA without the unit; 5 with "mm" gives "5 mm".
            return string.IsNullOrEmpty(toString) ? NA : toString + (unit != null ? " " + unit : "");
        }


        public string VisualizeDataType(NodeId nodeId)
        {
            // A null id, another namespace or a non-numeric identifier yields NA, as do unlisted
            // builtin ids.
            if (nodeId != null && nodeId.GlobalNSIndex == 0 && nodeId.IdType == NodeId.IdentifierType.Numeric)
            {
                switch ((BuiltinId)(uint)nodeId.Value)
                {
                    case BuiltinId.Boolean: return "Boolean";
                    case BuiltinId.Int16: return "Int16";
                    case BuiltinId.Int32: return "Int32";
                }
            }
            return NA;
        }
    }
}
