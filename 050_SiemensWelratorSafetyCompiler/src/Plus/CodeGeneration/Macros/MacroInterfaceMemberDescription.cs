using System.Diagnostics;
namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
    /// <summary>
    /// This class represents an interface member of an macro.
    /// </summary>
    [DebuggerDisplay("{Name} : {DataType}    ({Section})")]
    internal class MacroInterfaceMemberDescription
    {
        /// <summary>
        /// All three values are kept as raw strings; nothing is parsed or checked here.
        /// </summary>
        public MacroInterfaceMemberDescription(string section, string name, string dataType)
        {
            Section = section;
            Name = name;
            DataType = dataType;
        }

        /// <summary>
        /// The member name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The member section.
        /// </summary>
        public string Section { get; }

        /// <summary>
        /// The member datatype.
        /// </summary>
        public string DataType { get; }
    }
}
