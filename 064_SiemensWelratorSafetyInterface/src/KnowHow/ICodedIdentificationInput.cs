using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    /// <summary>
    /// Gives access to coed identification relevant informations of a block.
    /// </summary>
    public interface ICodedIdentificationInput
    {
        /// <summary>
        /// Gets the type of the coded identification.
        /// </summary>
        /// <value>
        /// The type of the coded identification.
        /// </value>
        CodedIdentificationType CodedIdentificationType { get; }

        /// <summary>
        /// Gets the relevant module driver member type.
        /// </summary>
        CodedIdentificationModuleDriverMemberType RelevantModuleDriverMember { get; }

        /// <summary>
        /// Gets the relevant member.
        /// </summary>
        string RelevantMember { get; }

        /// <summary>
        /// Gets the relevant pdu member.
        /// </summary>
        string RelevantPduMember { get; }

        /// <summary>
        /// Gets a list of the start values of a coed identification relevant member.
        /// </summary>
        /// <value>
        /// The start values.
        /// </value>
        IList<CodedIdentificationContentValue> StartValues { get; }
    }
}
