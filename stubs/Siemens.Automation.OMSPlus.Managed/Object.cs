// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class Object, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Object : IObject, System.IDisposable
    {
        /// <summary>The object's id in the device's object model (none until it is set).</summary>
        public Rid Rid { get; private set; }

        public void SetRID(Rid rid)
        {
            Rid = rid;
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
        public Error GetObjectFromID(uint rid, ref Object foundObject)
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
        public Error LoadFromStream(System.IO.Stream stream, out Object loadedObject, StorageReadFlags flags)
        {
            loadedObject = null;
            return new Error { CodeNumber = 1, DebugInfo = "Load from a stream: no stored object model can be read." };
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
