namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using Siemens.Welrator.Safety.Interface.Extensions;

    /// <summary>
    /// XmlInclude registers the derived types so XmlSerializer can recognise them when
    /// deserializing polymorphic child lists.
    /// </summary>
    [XmlInclude(typeof(Allowed))]
    [XmlInclude(typeof(CallBlock))]
    [XmlInclude(typeof(MacroWireBase))]
    [DebuggerDisplay("{DebugString(),nq}")]
    public abstract class BaseInstruction : IAccept
    {
        /// <summary>
        /// Accepts the visitor on all the corresponding Dsl instruction classes.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        public abstract void Accept(IDslVisitor visitor);

        protected virtual string DebugString()
        {
            // The empty-string fallback keeps the debugger display from showing null when no
            // compact name is available.
            return GetType().GetCompactName() ?? string.Empty;
        }
    }
}
