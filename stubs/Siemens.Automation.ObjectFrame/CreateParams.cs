// Stands in for the host framework's object frame: the parameters of creating an object: whether it is
// transient, and the relation through which its parent links to it.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    public class CreateParams : ICreateParams
    {
        public bool Transient { get; set; }

        public RelationId? ChildRelationId { get; set; }

        /// <summary>Whether a name already taken under the parent is made unique.</summary>
        public bool MakeUnique { get; set; }

        /// <summary>The attribute values the object is created with, by attribute set and attribute: the callers key the
        /// sets by their type or by its full name, in a dictionary of either kind, so the value is taken as given.</summary>
        public dynamic Initializer { get; set; }

        /// <summary>The same initial values, as callers through the interface hand them (an empty table until one is given).</summary>
        System.Collections.IDictionary ICreateParams.Initializer
        {
            get => (System.Collections.IDictionary)(Initializer ?? (Initializer = new System.Collections.Hashtable()));
            set => Initializer = value;
        }

        /// <summary>The data the created object's business logic initializes itself from, as its creator hands it.</summary>
        public object CustomInitializer { get; set; }

        /// <summary>The subtype the object is created with.</summary>
        public string Subtype { get; set; }

        /// <summary>The GUID the object is created with.</summary>
        public System.Guid Guid { get; set; }
    }
}
