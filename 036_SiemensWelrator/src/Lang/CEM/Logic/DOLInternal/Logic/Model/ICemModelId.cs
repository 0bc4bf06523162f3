using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model.ModelElements;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model
{
    /// <summary>
    /// Provides an identifier/id for a model element. Is stable for (sub-)models in a transaction.
    /// </summary>
    public interface ICemModelId
    {
        /// <summary>
        /// Gets the type (<see cref="CemModelElementType"/>) of the assigned model element.
        /// </summary>
        CemModelElementType ElementType { get; }
    }
}
