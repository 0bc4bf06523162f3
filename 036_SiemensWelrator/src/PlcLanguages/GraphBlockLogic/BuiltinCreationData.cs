using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>Contains data for the creation of a builtin (WELRATOR S7-1500 GRAPH) with its actual parameters</summary>
    public class BuiltinCreationData
    {
        /// <summary>
        /// The built-in name.
        /// </summary>
        private readonly string m_BuiltinName;

        /// <summary>
        /// The parameters.
        /// </summary>
        private readonly IList<string> m_Parameters;

        /// <summary>
        /// The type template parameters and their values.
        /// </summary>
        private readonly IDictionary<string, TypeClass> m_TypeTemplateParams;

        /// <summary>Gets the name of the builtin</summary>
        /// <value>The name of the builtin.</value>
        public string BuiltinName => m_BuiltinName;

        /// <summary>Gets the parameters.</summary>
        /// <value>The parameters of the builtin.</value>
        public IList<string> Parameters => m_Parameters;

        /// <summary>Gets the type template parameters.</summary>
        /// <value>The type template parameters.</value>
        public IDictionary<string, TypeClass> TypeTemplateParams => m_TypeTemplateParams;

        /// <summary>Initializes a new instance of the <see cref="BuiltinCreationData" /> class.</summary>
        /// <param name="builtinName">Name of the builtin.</param>
        public BuiltinCreationData(string builtinName) : this(builtinName, new List<string>())
        {
        }

        /// <summary>Initializes a new instance of the <see cref="BuiltinCreationData" /> class.</summary>
        /// <param name="builtinName">Name of the builtin.</param>
        /// <param name="parameters">An array of builtin parameters.</param>
        public BuiltinCreationData(string builtinName, IList<string> parameters) : this(builtinName, parameters, new Dictionary<string, TypeClass>())
        {
        }

        /// <summary>Initializes a new instance of the <see cref="BuiltinCreationData" /> class.</summary>
        /// <param name="builtinName">Name of the builtin.</param>
        /// <param name="parameters">connected operands of the builtin.</param>
        /// <param name="typeTemplateParams">The type template params.</param>
        public BuiltinCreationData(string builtinName, IList<string> parameters, IDictionary<string, TypeClass> typeTemplateParams)
        {
            // The lists are stored by reference without a copy, so later changes by the caller
            // show through, and null arguments stay null.
            m_BuiltinName = builtinName;
            m_Parameters = parameters;
            m_TypeTemplateParams = typeTemplateParams;
        }
    }
}
