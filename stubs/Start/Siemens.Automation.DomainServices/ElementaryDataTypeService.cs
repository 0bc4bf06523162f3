// Stands in for the host framework's elementary data type service (the DLC Siemens.Automation.DomainServices.ElementaryDataTypeService):
// the elementary data types of the PLC languages by name (as the languages spell them, in any case), with their length in
// bits; those of a fixed length of 64 bits or less can be the type of a global tag. A name it has no type of finds none.
using System;
using Siemens.Automation.Basics;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Start.Entries;

namespace Siemens.Automation.DomainServices
{
    [DlcServiceId("Siemens.Automation.DomainServices.ElementaryDataTypeService")]
    public sealed class ElementaryDataTypeService : ServiceDlc, IElementaryDataTypeService
    {
        static readonly Dictionary<string, ElementaryDataType> s_Types = new[]
        {
            new ElementaryDataType("Bool", 1, true), new ElementaryDataType("Byte", 8, true), new ElementaryDataType("Word", 16, true),
            new ElementaryDataType("DWord", 32, true), new ElementaryDataType("LWord", 64, true), new ElementaryDataType("SInt", 8, true),
            new ElementaryDataType("USInt", 8, true), new ElementaryDataType("Int", 16, true), new ElementaryDataType("UInt", 16, true),
            new ElementaryDataType("DInt", 32, true), new ElementaryDataType("UDInt", 32, true), new ElementaryDataType("LInt", 64, true),
            new ElementaryDataType("ULInt", 64, true), new ElementaryDataType("Real", 32, true), new ElementaryDataType("LReal", 64, true),
            new ElementaryDataType("S5Time", 16, true), new ElementaryDataType("Time", 32, true), new ElementaryDataType("LTime", 64, true),
            new ElementaryDataType("Char", 8, true), new ElementaryDataType("WChar", 16, true), new ElementaryDataType("Date", 16, true),
            new ElementaryDataType("Time_Of_Day", 32, true), new ElementaryDataType("LTime_Of_Day", 64, true),
            new ElementaryDataType("Date_And_Time", 64, true), new ElementaryDataType("LDT", 64, true),
            new ElementaryDataType("DTL", 96, false), new ElementaryDataType("String", 2048, false), new ElementaryDataType("WString", 4096, false),
        }.ToDictionary(type => type.Name, StringComparer.OrdinalIgnoreCase);

        public IBLBuildInDataType FindDataType(ICoreObject target, string dataTypeName) =>
            dataTypeName != null && s_Types.TryGetValue(dataTypeName, out ElementaryDataType type) ? type : null;

        /// <summary>The stand-in knows the types of one controller family: the scope and namespace don't narrow them.</summary>
        public IBLBuildInDataType FindDataType(string addressScope, string dataTypeNamespace, string dataTypeName) => FindDataType((ICoreObject)null, dataTypeName);

        public object GetArrayInputTypeEditor(IArrayTypeEditorState state) => throw new NotSupportedException();

        public IBLDataType GetDefaultDataType(ICoreObject target) => throw new NotSupportedException();

        public IBLBuildInDataType GetDefaultDataType(string addressScope, string dataTypeNamespace) => throw new NotSupportedException();
    }
}
