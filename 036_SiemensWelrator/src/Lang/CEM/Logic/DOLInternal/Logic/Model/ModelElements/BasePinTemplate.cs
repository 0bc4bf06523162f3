/*
 * Describes a pin template by name, type parameter, cardinality, direction and name visibility,
 * all fixed at construction. The constructor rejects a null name, type or cardinality with
 * ArgumentNullException; direction and visibility are taken as given.
 */
using System;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model.ModelElements
{
    public class BasePinTemplate
    {
        public string Name { get; }
        public TypeParameterTemplate Type { get; }
        public CardinalityParameterTemplate Cardinality { get; }
        public PinDirection Direction { get; }
        public bool IsNameVisible { get; }

        public BasePinTemplate(string name, TypeParameterTemplate type, CardinalityParameterTemplate cardinality, PinDirection direction, bool isNameVisible)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Type = type ?? throw new ArgumentNullException(nameof(type));
            Cardinality = cardinality ?? throw new ArgumentNullException(nameof(cardinality));
            Direction = direction;
            IsNameVisible = isNameVisible;
        }
    }
}
