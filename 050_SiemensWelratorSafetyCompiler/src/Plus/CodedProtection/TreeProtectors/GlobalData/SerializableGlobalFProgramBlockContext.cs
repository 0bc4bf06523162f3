using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    [Serializable]
    public class SerializableGlobalFProgramBlockContext : IEquatable<SerializableGlobalFProgramBlockContext>
    {
        /// <summary>
        /// Contains all specific contexts for the call of the calling block
        /// </summary>
        [XmlElement()]
        public List<SerializableGlobalFProgramCallContext> CallContexts { get; } = new List<SerializableGlobalFProgramCallContext>();

        /// <summary>
        /// The name of the called block
        /// </summary>
        [XmlAttribute()]
        public string BlockName { get; set; }

        /// <summary>
        /// The absolute name of the block being called
        /// </summary>
        [XmlAttribute()]
        public string BlockAbsoluteName { get; set; }

        /// <summary>
        /// Add the given Call Context to the list of expectations.
        /// Make sure to sort them upon construction
        /// </summary>
        /// <param name="callContext"></param>
        public void Add(SerializableGlobalFProgramCallContext callContext)
        {
            // Equals compares CallContexts in order, so the expected and computed groups must add
            // their contexts in the same order to be equal.
            this.CallContexts.Add(callContext);
        }

        #region Equals and GetHashCode implementations
        public bool Equals(SerializableGlobalFProgramBlockContext other)
        {
            // BlockName and BlockAbsoluteName are called with Equals on other, so both must be set
            // there.
            return other != null &&
                (other.BlockName.Equals(this.BlockName) &&
                    (other.BlockAbsoluteName.Equals(this.BlockAbsoluteName) && other.CallContexts.SequenceEqual(this.CallContexts)));
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as SerializableGlobalFProgramBlockContext);
        }

        public override int GetHashCode()
        {
            int hash = 0;
            if (this.CallContexts.Any())
            {
                // XOR over the contexts ignores their order. This still agrees with the ordered
                // Equals, because equal lists give equal XORs.
                hash += this.CallContexts.Select(t => t.GetHashCode()).Aggregate((x, y) => x ^ y);
            }
            hash = (hash ^ (this.BlockName.GetHashCode() * 3) ^ (this.BlockAbsoluteName.GetHashCode() * 5));
            return hash;
        }
        #endregion
    }
}
