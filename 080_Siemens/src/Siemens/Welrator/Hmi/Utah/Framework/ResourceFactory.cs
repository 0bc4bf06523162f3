/*
 * Enums for property root nodes, resource quantity and categories, all with default ordinals;
 * ResourceSetType's zero value is therefore SingleResource, not None.
 */
namespace Siemens.Welrator.Hmi.Utah.Framework
{
    public enum RootNodesEnum
    {
        Animations,
        Appearance,
        Events,
        General,
        Layout,
        OtherProperties,
        AdvancedProperties,
        Scripts,
        Animation,
        RunTime
    }
}

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
    /// <summary>
    /// enum describes the quantity of one resource
    /// </summary>
    public enum ResourceSetType
    {
        SingleResource,
        SetOfResources,
        None,
    }

    /// <summary>
    /// Top, Middle and Bottom take the values 0, 1 and 2.
    /// </summary>
    internal enum Categories
    {
        Top,
        Middle,
        Bottom
    }
}
