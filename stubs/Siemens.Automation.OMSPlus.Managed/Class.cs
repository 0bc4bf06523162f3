// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class Class, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Class : Object
    {
        /// <summary>The id of the class (the id of the class object).</summary>
        public uint ClassRID
        {
            get => Rid?.RID ?? 0;
            set => SetRID(new Rid(value));
        }

        /// <summary>Whether the class is the one of the id.</summary>
        public bool IsClass(uint classRid)
        {
            return ClassRID == classRid;
        }

        /// <summary>Releases the object's connection to the device's object model (the stand-in holds none).</summary>
        /// <summary>A new object of the class, not yet in the device.</summary>
        public Error CreateObject(ref Object newObject)
        {
            newObject = new Object();
            return new Error();
        }

        /// <summary>A new object of the class below the parent, not yet in the device.</summary>
        public Error CreateObject(ref Object newObject, Object parent, ObjectCreationFlag flags)
        {
            newObject = new Object { Parent = parent };
            return new Error();
        }
    }
}
