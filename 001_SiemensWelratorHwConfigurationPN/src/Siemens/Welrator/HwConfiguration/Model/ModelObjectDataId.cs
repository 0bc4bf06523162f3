namespace Siemens.Welrator.HwConfiguration.Model
{
    /// <summary>An attribute of the hardware model as a model object holds it: the attribute set and the attribute's name.</summary>
    public sealed class ModelObjectDataId
    {
        public ModelObjectDataId(string attributeSet, string name)
        {
            AttributeSet = attributeSet;
            Name = name;
        }

        /// <summary>The full name of the attribute set (interface) that holds the attribute.</summary>
        public string AttributeSet { get; }

        public string Name { get; }

        /// <summary>The attribute's name, where an attribute is reached by its name alone.</summary>
        public static implicit operator string(ModelObjectDataId id) => id?.Name;
    }
}
