using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>Contains data for the creation of a graph call (WELRATOR S7-1500 GRAPH)</summary>
    public class CallCreationData
    {
        /// <summary>
        /// The instruction name.
        /// </summary>
        private readonly string m_InstructionName;

        /// <summary>
        /// The parameters.
        /// </summary>
        private readonly IDictionary<string, ActualParam> m_Parameter;

        /// <summary>
        /// The typeTemplateParams.
        /// </summary>
        private readonly IDictionary<string, ISplSwType> m_TypeTemplateParams;

        /// <summary>
        /// The operation.
        /// </summary>
        private string m_OperationTemplateParam;

        /// <summary>Gets the name of the instruction.</summary>
        /// <value>The name of the instruction.</value>
        public string InstructionName => m_InstructionName;

        /// <summary>Gets the type template parameters.</summary>
        /// <value>The type template parameters. Key is the template parameter name and Value is the actual type.</value>
        public IDictionary<string, ISplSwType> TypeTemplateParams => m_TypeTemplateParams;

        /// <summary>Gets the operation template parameter.</summary>
        /// <value>Sets the operation, which is applied by the call.</value>
        public string OperationTemplateParam => m_OperationTemplateParam;

        /// <summary>Initializes a new instance of the <see cref="CallCreationData" /> class.</summary>
        /// <param name="instructionName">Name of the instruction.</param>
        public CallCreationData(string instructionName)
        {
            m_InstructionName = instructionName;
            // Formal parameter names are case-insensitive, so "IN" and "in" refer to the same
            // entry, and setting one overwrites the other.
            m_Parameter = new Dictionary<string, ActualParam>(StringComparer.InvariantCultureIgnoreCase);
            // Type template names are case-sensitive, unlike the parameter names.
            m_TypeTemplateParams = new Dictionary<string, ISplSwType>();
            m_OperationTemplateParam = null;
        }

        /// <summary>Sets the display name and comment of the parameter</summary>
        /// <param name="formalParam">The formal parameter.</param>
        /// <param name="actualParam">The display name.</param>
        /// <param name="comment">The comment.</param>
        public void SetParameter(string formalParam, string actualParam, string comment)
        {
            // Setting an existing formal parameter replaces its value instead of throwing.
            m_Parameter[formalParam] = new ActualParam(actualParam, comment);
        }

        /// <summary>Gets the parameter with the given name</summary>
        /// <param name="formalParam">The formal parameter.</param>
        /// <returns>The parameter with the given name if it exists.</returns>
        public ActualParam? GetParameter(string formalParam)
        {
            // Null is returned instead of a default struct, so callers can tell a missing
            // parameter from one with empty values.
            if (m_Parameter.TryGetValue(formalParam, out ActualParam actualParam))
            {
                return actualParam;
            }

            return null;
        }

        /// <summary>Gets the names of the parameters.</summary>
        /// <returns>The names of the parameters.</returns>
        public string[] GetParameterNames()
        {
            // A copy of the keys is returned, so changing parameters later does not affect an
            // array that was already handed out.
            return m_Parameter.Keys.ToArray();
        }

        /// <summary>Sets the type template parameter.</summary>
        /// <param name="typeTemplateParam">The type template parameter.</param>
        /// <param name="value">The actual type of the type template parameter.</param>
        public void SetTypeTemplateParameter(string typeTemplateParam, ISplSwType value)
        {
            m_TypeTemplateParams[typeTemplateParam] = value;
        }

        /// <summary>Sets the operation template parameter.</summary>
        /// <param name="operation">The operation (e.g. plus).</param>
        public void SetOperationTemplateParameter(string operation)
        {
            m_OperationTemplateParam = operation;
        }

        /// <summary>
        ///     Encapsulates actual parameter data for creation of a solely call (not a built-in) with a given
        ///     instruction and its parameters
        /// </summary>
        public struct ActualParam
        {
            /// <summary>
            /// The comment.
            /// </summary>
            private readonly string m_Comment;

            /// <summary>
            /// The display name.
            /// </summary>
            private readonly string m_DisplayName;
            
            /// <summary>
            /// Initializes an instance of the <see cref="ActualParam"/> class.
            /// </summary>
            /// <param name="displayName">the display name.</param>
            /// <param name="comment">the comment.</param>
            public ActualParam(string displayName, string comment)
            {
                m_DisplayName = displayName;
                m_Comment = comment;
            }

            /// <summary>
            /// Gets the display name.
            /// </summary>
            public string DisplayName => m_DisplayName;

            /// <summary>
            /// Gets the comment.
            /// </summary>
            public string Comment => m_Comment;
        }
    }
}
