// Stands in for the host framework's object frame: extra parameters handed to the creation of an object.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICreateParams
    {
        /// <summary>The attribute values the object is created with, by attribute set (type or name): name and value of each.</summary>
        System.Collections.IDictionary Initializer { get; set; }

        /// <summary>Whether the name is made unique among the parent's objects.</summary>
        bool MakeUnique { get; set; }

        /// <summary>Whether the object is transient (not stored).</summary>
        bool Transient { get; set; }

        /// <summary>The data handed to the object's business logic when it is created.</summary>
        object CustomInitializer { get; set; }

        /// <summary>The GUID the object is created with (an upload keeps the one the device holds).</summary>
        System.Guid Guid { get; set; }
    }
}
