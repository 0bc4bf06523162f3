using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    /// <summary>
    /// Plain settings bag for one CI calculation; nothing here validates that the named members
    /// exist.
    /// </summary>
    internal class CodedIdentificationInput : ICodedIdentificationInput
    {
        /// <summary>
        /// defines the type of Coded Identification
        /// </summary>
        public CodedIdentificationType CodedIdentificationType { get; set; }

        /// <summary>
        /// if entry exists, the name of this module driver member is relevant to calc CI
        /// </summary>
        public CodedIdentificationModuleDriverMemberType RelevantModuleDriverMember { get; set; }

        /// <summary>
        /// evaluate STW starting between the first member after safety-only area (or position 0) and this named member to calc CI
        /// </summary>
        public string RelevantMember { get; set; }

        /// <summary>
        /// evaluate STW starting between the first member after safety-only area (or position 0) and position before command byte of this named member to calc CI
        /// </summary>
        public string RelevantPduMember { get; set; }

        /// <summary>
        /// start values for CI calculation process.
        /// </summary>
        public IList<CodedIdentificationContentValue> StartValues { get; set; }
    }
}
