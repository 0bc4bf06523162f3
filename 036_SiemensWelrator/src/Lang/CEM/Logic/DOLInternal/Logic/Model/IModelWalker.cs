using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model.ModelElements;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model
{
    /// <summary>
    /// Provides methods to traverse the elements of a model.
    /// </summary>
    public interface IModelWalker
    {
        /// <summary>
        /// Traverses the entire model.
        /// </summary>
        /// <param name="modelRoot">The model root.</param>
        void TraverseModel(IModelRoot modelRoot);

        /// <summary>
        /// Traverses a group list.
        /// </summary>
        /// <param name="groupList">The group list.</param>
        /// <param name="traverseIntersections">A value indicating whether the intersections are traversed as well.</param>
        void TraverseGroupList(IGroupList<ICauseOrEffect> groupList, bool traverseIntersections);

        /// <summary>
        /// Traverses a group.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="traverseIntersections">A value indicating whether the intersections are traversed as well.</param>
        void TraverseGroup(IGroup<ICauseOrEffect> group, bool traverseIntersections);

        /// <summary>
        /// Traverses a cause or effect.
        /// </summary>
        /// <param name="causeOrEffect">The cause or effect.</param>
        /// <param name="traverseIntersections">A value indicating whether the intersections are traversed as well.</param>
        void TraverseCauseOrEffect(ICauseOrEffect causeOrEffect, bool traverseIntersections);

        /// <summary>
        /// Traverses the intersections of a cause or effect.
        /// </summary>
        /// <param name="causeOrEffect">The cause or effect.</param>
        void TraverseIntersections(ICauseOrEffect causeOrEffect);

        /// <summary>
        /// Traverses a cause or effect function.
        /// </summary>
        /// <param name="function">The cause or effect function.</param>
        void TraverseCauseOrEffectFunction(ICauseOrEffectFunction function);

        /// <summary>
        /// Traverses a cem function.
        /// </summary>
        /// <param name="function">The cem function.</param>
        void TraverseFunction(ICemFunction function);

        /// <summary>
        /// Traverses a pinlist.
        /// </summary>
        /// <param name="pinList">The pinlist.</param>
        void TraversePinlist(IPinList pinList);

        /// <summary>
        /// Traverses a pin.
        /// </summary>
        /// <param name="pin">The pin.</param>
        void TraversePin(IPin pin);
    }
}
