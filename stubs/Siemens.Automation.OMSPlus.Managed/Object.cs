// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class Object, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Object : IObject, System.IDisposable
    {
        /// <summary>The object's id in the device's object model (none until it is set).</summary>
        public Rid Rid { get; private set; }

        public Error SetRID(Rid rid)
        {
            Rid = rid;
            return new Error();
        }

        /// <summary>
        /// Reads an object stored in the device format from the stream as a child of this one; the stand-in knows no such
        /// format and fails, the configuration staying null.
        /// </summary>
        public Error LoadFromStream(System.IO.Stream stream, out Object configuration, StorageReadFlags flags, uint options)
        {
            configuration = null;
            return new Error { CodeNumber = 1, DebugInfo = "The device's storage format cannot be read here." };
        }

        /// <summary>Writes the object to the file in the format; the stand-in knows none of the device's formats and fails.</summary>
        public Error SaveToFile(string filePath, StorageFormat format, StorageWriteFlags flags, object options)
        {
            return new Error { CodeNumber = 1, DebugInfo = "The device's storage format cannot be written here." };
        }

        /// <summary>The object's name.</summary>
        public string Name { get; set; }

        /// <summary>
        /// Reads the attribute <paramref name="aid"/> of the object on the device into <paramref name="value"/>; the
        /// stand-in is connected to no device, so the read fails and the value stays empty.
        /// </summary>
        public Error GetVariable(Aid aid, Value value)
        {
            return NotConnected(aid);
        }

        /// <inheritdoc cref="GetVariable(Aid, Value)"/>
        public Error GetVariable(Aid aid, IValue value)
        {
            return NotConnected(aid);
        }

        /// <summary>The object of the id below this one; the stand-in's objects hold no children, so it fails with code -12.</summary>
        public virtual Error GetObjectFromID(uint rid, ref Object foundObject)
        {
            return Error.NoSuchObject(rid);
        }

        /// <summary>
        /// Loads an object tree stored in the file below this object; the stand-in reads no stored object model, so it
        /// fails (and gives no object).
        /// </summary>
        public Error LoadFromFile(string path, out Object loadedObject, StorageReadFlags flags)
        {
            loadedObject = null;
            return new Error { CodeNumber = 1, DebugInfo = "Load of " + path + ": no stored object model can be read." };
        }

        /// <inheritdoc cref="LoadFromFile(string, out Object, StorageReadFlags)"/>
        public Error LoadFromStream(System.IO.Stream stream, out Object loadedObject)
        {
            return LoadFromStream(stream, out loadedObject, default(StorageReadFlags));
        }

        /// <inheritdoc cref="LoadFromFile(string, out Object, StorageReadFlags)"/>
        public Error LoadFromStream(System.IO.Stream stream, out Object loadedObject, StorageReadFlags flags)
        {
            loadedObject = null;
            return new Error { CodeNumber = 1, DebugInfo = "Load from a stream: no stored object model can be read." };
        }

        /// <summary>The object's id (as the loader names it).</summary>
        public Rid RID => Rid;

        /// <summary>The object of the id (as GetObjectFromID finds it, e.g. below a proxy root), held by the guard.</summary>
        public Error GetObjectFromID(uint rid, ref GuardedObject guardedObject)
        {
            Object found = null;
            Error error = GetObjectFromID(rid, ref found);
            if (!error.Failed)
            {
                if (guardedObject == null)
                {
                    guardedObject = new GuardedObject();
                }
                guardedObject.SetGuardedObject(found);
            }
            return error;
        }

        private Class m_ClassObject;

        /// <summary>The class of the object (the class object is an object too).</summary>
        public Class ClassObject
        {
            get => m_ClassObject ?? (m_ClassObject = new Class());
            set => m_ClassObject = value;
        }

        /// <summary>The object above this one (null for a root).</summary>
        public Object Parent { get; set; }

        /// <summary>The state of the object in the session.</summary>
        public ObjectStateType ObjectState { get; set; }

        /// <summary>Whether the object is fixed by the device (it can't be deleted).</summary>
        public bool FlagObjectNativeFixed { get; set; }

        /// <summary>The flag bits the device keeps for the object (bit 30: a fail-safe object).</summary>
        public uint Flags { get; set; }

        private readonly System.Collections.Generic.Dictionary<uint, System.Collections.Generic.List<Object>> m_Links =
            new System.Collections.Generic.Dictionary<uint, System.Collections.Generic.List<Object>>();

        private readonly System.Collections.Generic.List<Object> m_Children = new System.Collections.Generic.List<Object>();

        /// <summary>Links the object to this one.</summary>
        public Error AddLink(Object linkedObject)
        {
            if (linkedObject == null)
            {
                return new Error { CodeNumber = -1, DebugInfo = "No object to link." };
            }
            if (!m_Links.TryGetValue(0, out var links))
            {
                m_Links[0] = links = new System.Collections.Generic.List<Object>();
            }
            links.Add(linkedObject);
            return new Error();
        }

        /// <summary>Reads the links of the attribute into the value; the stand-in's objects come from no device and hold none.</summary>
        public Error GetLink(Aid aid, Value value)
        {
            return NotConnected(aid);
        }

        /// <summary>The links not yet resolved (none: the stand-in resolves no links).</summary>
        public IncompleteLink[] GetIncompleteLinks()
        {
            return new IncompleteLink[0];
        }

        /// <summary>Reads a part of the attribute (the path of attribute ids) into the value; the stand-in is connected to no device.</summary>
        public Error GetVariableSubrange(uint[] path, Value value)
        {
            return new Error { CodeNumber = 1, DebugInfo = "The object is connected to no device." };
        }

        /// <summary>Writes the attribute; the stand-in is connected to no device.</summary>
        public Error SetVariable(Aid aid, Value value)
        {
            return NotConnected(aid);
        }

        /// <summary>The value of the attribute (null: the stand-in is connected to no device).</summary>
        public object GetAttributeValue(Aid aid)
        {
            return null;
        }

        /// <summary>The value of the attribute of that number, as <see cref="GetAttributeValue(Aid)"/>.</summary>
        public object GetAttributeValue(uint aid)
        {
            return GetAttributeValue(new Aid(aid));
        }

        /// <summary>Writes the attribute and waits for the device to take it; the stand-in is connected to no device.</summary>
        public Error SetSyncVariable(Aid aid, Value value)
        {
            return NotConnected(aid);
        }

        /// <summary>The class of the device's object model with the id; the stand-in reaches no device and fails.</summary>
        public Error GetClassFromID(uint classId, ref Class objectClass)
        {
            return new Error { CodeNumber = 1, DebugInfo = "Class " + classId + ": the object is connected to no device." };
        }

        /// <summary>Makes this object stand for the other one (its id, name, class and state).</summary>
        public Error SetObject(Object other)
        {
            if (other == null)
            {
                return new Error { CodeNumber = -1, DebugInfo = "No object to set." };
            }
            Rid = other.Rid;
            Name = other.Name;
            ClassObject = other.ClassObject;
            Parent = other.Parent;
            ObjectState = other.ObjectState;
            FlagObjectNativeFixed = other.FlagObjectNativeFixed;
            return new Error();
        }

        /// <summary>Creates a child object of the class below this one.</summary>
        public Error CreateChildObject(Rid classRid, ref Object childObject)
        {
            return CreateChildObject(classRid, ref childObject, null, default(ObjectPlacement), null);
        }

        /// <summary>Creates a child object of the class below this one, with the id given (or none).</summary>
        public virtual Error CreateChildObject(Rid classRid, ref Object childObject, Composition composition, ObjectPlacement placement, Rid childRid)
        {
            childObject = new Object { ClassObject = new Class { ClassRID = classRid?.RID ?? 0 }, Parent = this };
            if (childRid != null)
            {
                childObject.SetRID(childRid);
            }
            m_Children.Add(childObject);
            return new Error();
        }

        /// <summary>Adds the object as a child of this one: first or last, as the placement says.</summary>
        public Error AddObject(Object childObject, ObjectPlacement placement, Composition composition)
        {
            if (childObject == null)
            {
                return new Error { CodeNumber = -1, DebugInfo = "No object to add." };
            }
            childObject.Parent = this;
            PlacementHint position = placement?.NewPosition ?? PlacementHint.AddLast;
            if (position == PlacementHint.AddFirst || position == PlacementHint.PlaceFirst)
            {
                m_Children.Insert(0, childObject);
            }
            else
            {
                m_Children.Add(childObject);
            }
            return new Error();
        }

        /// <summary>Deletes the child object.</summary>
        public virtual Error DeleteChildObject(IObject childObject)
        {
            return m_Children.Remove(childObject as Object) ? new Error() : new Error { CodeNumber = -12, DebugInfo = "No such child object." };
        }

        private uint m_Flags;

        /// <summary>Reads the object's flag.</summary>
        public Error GetFlag(FlagsObject flag, out bool value)
        {
            value = (m_Flags & (uint)flag) != 0;
            return new Error();
        }

        /// <summary>Sets or clears the object's flags of the mask.</summary>
        public Error SetFlag(uint flagMask, bool apply)
        {
            m_Flags = apply ? m_Flags | flagMask : m_Flags & ~flagMask;
            return new Error();
        }

        /// <summary>The hash the device keeps over the block's attributes; the stand-in hashes what it holds: the id, class and name.</summary>
        public byte[] GetBlockAttributesHash()
        {
            using (var sha = System.Security.Cryptography.SHA256.Create())
            {
                string text = (Rid?.RID ?? 0) + "/" + (ClassObject?.ClassRID ?? 0) + "/" + Name;
                return sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(text));
            }
        }

        /// <summary>The size the object takes in the device's load memory; the stand-in's objects take none.</summary>
        public Error CalculateLoadMemorySize(out uint loadSize)
        {
            loadSize = 0;
            return new Error();
        }

        private static Error NotConnected(Aid aid)
        {
            return new Error { CodeNumber = 1, DebugInfo = "Attribute " + aid?.AID + ": the object is connected to no device." };
        }

        /// <summary>Releases the object's connection to the device's object model (the stand-in holds none).</summary>
        public void Dispose()
        {
        }
    }
}
