// Jobs of the safety OPC UA part (067): the structure check service, as the OPC UA consistency checks
// load it, checks an OPC UA structured data type as safety or non-safety data.
extern alias SafetyGroup;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using SafetyGroup::OpcUa.Itf.Interfaces.PublicDomainObjects;
using SafetyGroup::Siemens.Welrator.OpcUa.Base.Types;
using SafetyGroup::Siemens.Welrator.OpcUa.Base.Types.UaDataTypeMapper;
using SafetyGroup::Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Start.Entries;

namespace Start.Jobs
{
    static class SafetyOpcUa
    {
        [Job("safety-opcua-check", "safety|nonsafety TYPE,TYPE... - checks an OPC UA structure of fields of the built-in types TYPE (Boolean, SByte, Byte, Int16, UInt16, Int32, UInt32, Int64, UInt64, Float, Double, String, DateTime, Enumeration; TYPE[N] an array of N) as safety or non-safety data with the structure check service")]
        static string Check(string[] args)
        {
            var structure = new OpcUaStructuredDataType();
            foreach (string type in args[1].Split(','))
            {
                Match match = Regex.Match(type, @"^(\w+)(?:\[(\d+)\])?$");
                var id = (OpcUaTypeId)Enum.Parse(typeof(OpcUaTypeId), match.Groups[1].Value);
                var field = new OpcUaStructuredDataType { ParameterName = "F" + (structure.Children.Count + 1), RuntimeTypeId = NodeId.StandardNumericId((uint)id) };
                if (match.Groups[2].Success)
                {
                    field.ArrayDimensions.Add(uint.Parse(match.Groups[2].Value));
                }
                structure.Children.Add(field);
            }
            // The OPC UA consistency checks load the service under this id (067's ServerCheckFactory).
            var service = (IStructureCheckService)Dlc.Load("Siemens.Simatic.Safety.OpcUa.Base.ConsistencyCheck.StructureCheckService");
            bool valid;
            switch (args[0])
            {
                case "safety":
                    valid = service.IsValidAsSafetyData(structure);
                    break;
                case "nonsafety":
                    valid = service.IsValidAsNonSafetyData(structure);
                    break;
                default:
                    throw new ArgumentException($"'{args[0]}' is neither safety nor nonsafety");
            }
            return string.Join(Environment.NewLine, structure.Children
                .Select(f => $"{f.ParameterName}: {(OpcUaTypeId)(uint)f.RuntimeTypeId.Value} {f.RuntimeTypeId}" + (f.IsArray ? $" array[{f.ArrayDimensions[0]}]" : ""))
                .Concat(new[] { $"valid as {args[0]} data: {valid}" }));
        }
    }
}
