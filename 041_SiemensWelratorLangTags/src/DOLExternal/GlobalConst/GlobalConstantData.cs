/*
 * Mutable value type carrying the settings for a new global constant, as passed in arrays to
 * ITagTable.CreateGlobalConstants; being a struct, it is copied on assignment.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst
{
    using System.Diagnostics;

    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    /// <summary>
    /// The debugger shows each instance by its Name and Value.
    /// </summary>
    [DebuggerDisplay("Name='{Name}' Value={Value}")]
    public struct GlobalConstantData
    {
        public string Name { get; set; }
        
        public string Comment { get; set; }

        public ISplSwType DataType { get; set; }

        public IConstantValue DefaultValue { get; set; }

        public bool IsSystemDefined { get; set; }

        public IConstantValue Value { get; set; }
    }
}
