namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using Siemens.Welrator.Safety.Interface.Extensions;

    /// <summary>
    /// This is the XML element callInstructions; its Name attribute identifies the tree in debug
    /// output.
    /// </summary>
    [XmlType(AnonymousType = true)]
    [XmlRoot("callInstructions")]
    [DebuggerDisplay("{DebugString(),nq}")]
    public class DslInstructionRoot : DslInstruction
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <inheritdoc />
        /// <summary>
        /// Accepts the visitor on all the corresponding Dls instruction classes.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        public override void Accept(IDslVisitor visitor)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException(nameof(visitor));
            }

            // The root dispatches to the visitor's own root Visit, which runs the pre-visit hook
            // before walking the children.
            visitor.Visit(this);
        }

        protected override string DebugString()
        {
            return $"{GetType().GetCompactName()} Name={Name}";
        }
    }
}
