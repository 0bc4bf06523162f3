// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class Object, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Object : System.IDisposable
    {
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
