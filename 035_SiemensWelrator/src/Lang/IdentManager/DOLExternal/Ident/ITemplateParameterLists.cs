using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// Each names list pairs by position with its values list, so entries must be added to and
    /// removed from both in step.
    /// </summary>
    [PublicUse]
    public interface ITemplateParameterLists
    {
        /// <summary>
        /// Gets the data type names.
        /// </summary>
        /// <value>
        /// The data type names.
        /// </value>
        IList<string> DataTypeNames { get; }
        /// <summary>
        /// Gets the data type values.
        /// </summary>
        /// <value>
        /// The data type values.
        /// </value>
        IList<ISplSwType> DataTypeValues { get; }
        /// <summary>
        /// Gets the operation names.
        /// </summary>
        /// <value>
        /// The operation names.
        /// </value>
        IList<string> OperationNames { get; }
        /// <summary>
        /// Gets the operation values.
        /// </summary>
        /// <value>
        /// The operation values.
        /// </value>
        IList<string> OperationValues { get; }
        /// <summary>
        /// Gets the cardinality names.
        /// </summary>
        /// <value>
        /// The cardinality names.
        /// </value>
        IList<string> CardinalityNames { get; }
        /// <summary>
        /// Gets the cardinality values.
        /// </summary>
        /// <value>
        /// The cardinality values.
        /// </value>
        IList<int> CardinalityValues { get; }
    }
}
