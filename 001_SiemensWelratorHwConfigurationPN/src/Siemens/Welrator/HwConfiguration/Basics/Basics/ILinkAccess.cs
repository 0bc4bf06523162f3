using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>The relations of a configuration object; relations are named by their id in the object's data (e.g. <c>(int)DeviceItemData.Parent</c>).</summary>
    public interface ILinkAccess
    {
        IConfigObject ParentObject { get; }

        IConfigObjectEvents Events { get; }

        /// <summary>The attributes of the same object.</summary>
        IAttributeAccess AttributeAccess { get; }

        /// <summary>The first object linked through the relation, or null.</summary>
        IConfigObject GetLinkedObject(int relation);

        /// <summary>The first object linked through the relation the meta model knows by the name, or null.</summary>
        IConfigObject GetLinkedObject(string relationName);

        IConfigObjectCollection GetLinkedObjects(int relation, IConfigObjectTypeInfo objectType);

        IConfigObjectCollection GetObjectCollection(int relation);

        /// <summary>The objects linked through the relation the meta model knows by the name.</summary>
        IConfigObjectCollection GetObjectCollection(string relationName, System.Type objectType);

        IConfigLinkCollection GetLinkCollection(int relation);

        /// <summary>The link collection of the relation of the name, for objects of the type.</summary>
        IConfigLinkCollection GetLinkCollection(string relationName, System.Type objectType);

        IObjectLink GetObjectLink(int relation);

        /// <summary>The objects a navigator (an ACF of the object, by name) finds with the named method.</summary>
        IConfigObjectCollection GetObjects(string navigator, string method);

        /// <summary>All objects linked through the relation.</summary>
        IConfigObjectCollection GetLinkedObjects(int relation);

        // The relation as the meta model names it (a model class's RelationId field).

        IConfigObject GetLinkedObject(Siemens.Automation.ObjectFrame.Meta.RelationId relation);

        IConfigObjectCollection GetLinkedObjects(Siemens.Automation.ObjectFrame.Meta.RelationId relation);

        IConfigObjectCollection GetLinkedObjects(Siemens.Automation.ObjectFrame.Meta.RelationId relation, IConfigObjectTypeInfo objectType);

        IConfigObjectCollection GetObjectCollection(Siemens.Automation.ObjectFrame.Meta.RelationId relation);

        IConfigLinkCollection GetLinkCollection(Siemens.Automation.ObjectFrame.Meta.RelationId relation);

        IObjectLink GetObjectLink(Siemens.Automation.ObjectFrame.Meta.RelationId relation);
    }
}
