using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>Encapsulates data for the creation of a solely call (not a built-in) with a given instruction and its
    /// parameters</summary>
    public class CallData
    {
        /// <summary>
        /// The parameters.
        /// </summary>
        private readonly IDictionary<string, ActualParam> m_Parameter;

        /// <summary>
        /// Initializes an instance of the <see cref="CallData"/> class.
        /// </summary>
        /// <param name="instruction">the instruction.</param>
        /// <param name="instanceDb">the instance db</param>
        public CallData(IInstruction instruction, IDBBlock instanceDb = null)
        {
            // Formal parameter names are case-insensitive here, as in CallCreationData.
            m_Parameter = new Dictionary<string, ActualParam>(StringComparer.InvariantCultureIgnoreCase);
            this.Instruction = instruction;
            this.InstanceDb = instanceDb;
        }

        /// <summary>Gets the instruction.</summary>
        /// <value>The instruction.</value>
        public IInstruction Instruction { get; }

        /// <summary>Gets the instance db.</summary>
        /// <value>The instance db.</value>
        public IDBBlock InstanceDb { get; }

        /// <summary>Gets the names of the parameters.</summary>
        /// <value>The names of the parameters.</value>
        public ICollection<string> ParameterNames => m_Parameter.Keys;

        /// <summary>Sets a parameter.</summary>
        /// <param name="formalParam">The formal parameter.</param>
        /// <param name="operand">The DOL operand.</param>
        /// <param name="uid">The nullable uid.</param>
        /// <param name="comment">The comment.</param>
        public void SetParameter(string formalParam, IOperand operand, int? uid, string comment)
        {
            // Setting an existing formal parameter replaces the earlier operand, uid and comment.
            m_Parameter[formalParam] = new ActualParam(operand, uid, comment);
        }

        /// <summary>
        /// Gets the parameter with the given name
        /// </summary>
        /// <param name="formalParam">The formal parameter.</param>
        /// <returns>The parameter with the given name if it exists. Raises an <see cref="T:System.ArgumentOutOfRangeException" /> otherwise.</returns>
        public ActualParam GetParameter(string formalParam)
        {
            if (m_Parameter.TryGetValue(formalParam, out ActualParam actualParam))
            {
                return actualParam;
            }

            // Unlike TryGetParameter, a missing name throws here, so use this only when the
            // parameter has to exist.
            throw new ArgumentOutOfRangeException(nameof(formalParam),formalParam,"Parameter not found!");
        }

        /// <summary>Tries to get the parameter.</summary>
        /// <param name="formalParam">The formal parameter.</param>
        /// <returns>The parameter with the given name.</returns>
        public ActualParam? TryGetParameter(string formalParam)
        {
            if (m_Parameter.TryGetValue(formalParam, out ActualParam actualParam))
            {
                return actualParam;
            }

            return null;
        }

        /// <summary>Encapsulates actual parameter data.</summary>
        public struct ActualParam
        {
            /// <summary>
            /// The comment.
            /// </summary>
            private readonly string m_Comment;

            /// <summary>
            /// The operand.
            /// </summary>
            private readonly IOperand m_Operand;

            /// <summary>
            /// The uid.
            /// </summary>
            private readonly int? m_Uid;

            /// <summary>Initializes a new instance of the <see cref="ActualParam" /> struct.</summary>
            /// <param name="operand">The DOL operand.</param>
            /// <param name="uid">The nullable uid.</param>
            /// <param name="comment">The comment.</param>
            public ActualParam(IOperand operand, int? uid, string comment)
            {
                this.m_Operand = operand;
                this.m_Uid = uid;
                this.m_Comment = comment;
            }

            /// <summary>Gets the operand.</summary>
            public IOperand Operand => m_Operand;

            /// <summary>Gets the UId.</summary>
            public int? Uid => m_Uid;

            /// <summary>Gets the comment.</summary>
            public string Comment => m_Comment;
        }
    }
}
