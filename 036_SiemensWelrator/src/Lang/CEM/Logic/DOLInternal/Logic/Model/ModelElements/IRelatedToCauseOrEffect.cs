using Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Common;
using Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.Meta.ModelElements;

namespace Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.Model.ModelElements
{
    /// <summary>
    /// Interface necessary to overcome the diamond problem.
    /// </summary>
    public interface IRelatedToCauseOrEffect : IModelElement
    {
        /// <summary>
        /// The related cause or effect.
        /// </summary>
        ICauseOrEffect RelatedCauseOrEffect { get; }
    }
}
