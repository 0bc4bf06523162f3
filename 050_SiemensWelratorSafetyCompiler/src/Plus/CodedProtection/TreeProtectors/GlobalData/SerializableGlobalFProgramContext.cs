/*
 * Is the root of the serialized global context: a list of block context groups. Groups are
 * appended through Add, compared in order by Equals and hashed without regard to order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    [Serializable]
    public class SerializableGlobalFProgramContext : IEquatable<SerializableGlobalFProgramContext>
    {
        /// <summary>
        /// Contains the serialized information of the global context
        /// </summary>
        [XmlElement()]
        public List<SerializableGlobalFProgramBlockContext> BlockContextGroups { get; } = new List<SerializableGlobalFProgramBlockContext>();

        /// <summary>
        /// Append calls of the same called block to a block context group
        /// </summary>
        /// <param name="blockContextGroup"></param>
        public void Add(SerializableGlobalFProgramBlockContext blockContextGroup)
        {
            this.BlockContextGroups.Add(blockContextGroup);
        }

        #region Equals and GetHashCode implementations
        public bool Equals(SerializableGlobalFProgramContext other)
        {
            return other != null && other.BlockContextGroups.SequenceEqual(this.BlockContextGroups);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as SerializableGlobalFProgramContext);
        }

        public override int GetHashCode()
        {
            // Aggregate has no seed, so an empty list is special-cased to 0. Otherwise the group
            // hashes are XORed, which ignores order and lets a pair of equal groups cancel: groups
            // [A, A] hash to 0 like an empty context, while Equals still tells them apart.
            return this.BlockContextGroups.Any() ? this.BlockContextGroups.Select(t => t.GetHashCode()).Aggregate((x, y) => x ^ y) : 0;
        }
        #endregion
    }
}
