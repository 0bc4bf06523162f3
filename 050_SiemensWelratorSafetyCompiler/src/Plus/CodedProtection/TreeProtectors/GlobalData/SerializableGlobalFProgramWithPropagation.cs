/*
 * Records a call link by its called block context name and a propagation expectation index, with
 * value equality on just these two properties.
 */
using System;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData {
    public class SerializableGlobalFProgramWithPropagation {
        /// <summary>
        /// Returns false for null or any other type, since the pattern match fails before the typed
        /// overload runs.
        /// </summary>
        public override bool Equals(object obj) => obj is SerializableGlobalFProgramWithPropagation other && this.Equals(other);

        public bool Equals(SerializableGlobalFProgramWithPropagation serializableGlobalFProgramWithPropagation) {
            if (serializableGlobalFProgramWithPropagation == null) {
                throw new ArgumentNullException(nameof(serializableGlobalFProgramWithPropagation));
            }

            return this.OfCalledBlockContext == serializableGlobalFProgramWithPropagation.OfCalledBlockContext &&
                   this.GlobalContextDbPropagationExpectationIndex == serializableGlobalFProgramWithPropagation.GlobalContextDbPropagationExpectationIndex;
        }

        public override int GetHashCode() {
            // Combines the parts by addition rather than XOR; in the default unchecked context an
            // overflow wraps instead of throwing.
            return this.OfCalledBlockContext.GetHashCode() * 3 +
                   this.GlobalContextDbPropagationExpectationIndex.GetHashCode() * 5;
        }

        [System.Xml.Serialization.XmlAttribute]
        public string OfCalledBlockContext { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public uint GlobalContextDbPropagationExpectationIndex { get; set; }
    }
}
