using System.Collections.Generic;
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model.ModelElements;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model
{
    /// <summary>
    /// Provides methods to serialize model elements into strings and to add model elements from such strings.
    /// </summary>
    public interface IModelElementSerializer
    {
        /// <summary>
        /// Serializes the given causes.
        /// </summary>
        /// <param name="causes">The causes to serialize.</param>
        string SerializeCauses(IReadOnlyList<ICause> causes);

        /// <summary>
        /// Serializes the given effects.
        /// </summary>
        /// <param name="effects">The effects to serialize.</param>
        string SerializeEffects(IReadOnlyList<IEffect> effects);

        /// <summary>
        /// Serializes the intersection column <paramref name="columnIdx"/> of the given effect.
        /// </summary>
        /// <param name="effect">The effect holding the intersection column.</param>
        /// <param name="columnIdx">The index of the intersection column.</param>
        string SerializeIntersectionColumn(IEffect effect, int columnIdx);

        /// <summary>
        /// Adds the serialized causes to the cause group at the index <paramref name="idx"/>.
        /// </summary>
        /// <param name="causesSerial">The serialized causes.</param>
        /// <param name="causeGroup">The cause group to add the causes to.</param>
        /// <param name="idx">The index (0-based) to add the causes at.</param>
        /// <returns>The newly added causes.</returns>
        IReadOnlyList<ICause> AddCausesAt(string causesSerial, IGroup<ICause> causeGroup, int? idx);

        /// <summary>
        /// Adds the serialized effects to the effect group at the index <paramref name="idx"/>.
        /// </summary>
        /// <param name="effectsSerial">The serialized effects.</param>
        /// <param name="effectGroup">The effect group to add the effects to.</param>
        /// <param name="idx">The index (0-based) to add the effects at.</param>
        /// <returns>The newly added effects.</returns>
        IReadOnlyList<IEffect> AddEffectsAt(string effectsSerial, IGroup<IEffect> effectGroup, int? idx);

        /// <summary>
        /// Adds the serialized intersection column to the effect at the column index <paramref name="columnIndex"/>.
        /// </summary>
        /// <param name="intersectionColumnSerial">The serialized intersection column.</param>
        /// <param name="effect">The effect to add the intersection column to.</param>
        /// <param name="columnIndex">The index to add the intersection column at.</param>
        /// <returns>The newly added intersections.</returns>
        IReadOnlyList<IIntersection> AddIntersectionColumnAt(string intersectionColumnSerial, IEffect effect, int? columnIndex);
    }
}
