using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>Contains data for the creation of a builtin (WELRATOR S7-1500 GRAPH)</summary>
    public class BuiltinData
    {
        /// <summary>
        /// Name of the builtin.
        /// </summary>
        private readonly string m_BuiltinName;

        /// <summary>
        /// Parameter reference ids.
        /// </summary>
        private readonly IList<int> m_ParameterRefIds;

        /// <summary>
        /// Type template parameters.
        /// </summary>
        private readonly IDictionary<string, TypeClass> m_TypeTemplateParams;

        /// <summary>Gets the name of the builtin</summary>
        /// <value>The name of the builtin.</value>
        public string BuiltinName => m_BuiltinName;

        /// <summary>Gets the parameter reference IDs.</summary>
        /// <value>The parameter reference IDs of the builtin.</value>
        public IList<int> ParameterRefIds => m_ParameterRefIds;

        /// <summary>Gets the type template parameters.</summary>
        /// <value>The type template parameters.</value>
        public IDictionary<string, TypeClass> TypeTemplateParams => m_TypeTemplateParams;

        /// <summary>Initializes a new instance of the <see cref="BuiltinData" /> class.</summary>
        /// <param name="builtinName">Name of the builtin.</param>
        public BuiltinData(string builtinName)
        {
            // The collections always start empty and are filled through the read-only properties,
            // because only the references are fixed.
            m_BuiltinName = builtinName;
            m_ParameterRefIds = new List<int>();
            m_TypeTemplateParams = new Dictionary<string, TypeClass>();
        }
    }
}
