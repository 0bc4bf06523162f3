using System.Diagnostics;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    /// <summary>
    /// Contains informations about an algorithm.
    /// </summary>
    [DebuggerDisplay("{DebugString(),nq}")]
    public class AlgorithmAttribute : IAlgorithmAttribute
    {
        #region Properties
        #region Public
        /// <summary>
        /// Gets / Sets algorithm attribute type.
        /// </summary>
        public AlgorithmAttributeType Type { get; set; }

        /// <summary>
        /// Gets / Sets algorithm attribute value.
        /// </summary>
        public string Value { get; set; }
        #endregion
        #endregion

        /// <summary>
        /// Feeds the DebuggerDisplay attribute; it is virtual so derived types can add fields to
        /// the display.
        /// </summary>
        protected virtual string DebugString()
        {
            string className = this.GetType().GetCompactName();

            return $"{className} Type={Type} Value={Value}";
        }
    }
}
