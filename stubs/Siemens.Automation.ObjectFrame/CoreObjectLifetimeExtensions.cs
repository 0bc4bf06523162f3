// Stand-in for the host framework's object frame: deleting an object with parameters, making a transient object
// persistent, and the library type an object derives from.
namespace Siemens.Automation.ObjectFrame
{
    public static class CoreObjectLifetimeExtensions
    {
        /// <summary>Deletes the object as Delete() does.</summary>
        public static void Delete(this ICoreObject coreObject, IDeleteParams deleteParams)
        {
            coreObject.Delete();
        }

        /// <summary>Makes a transient object one that is stored with the project.</summary>
        public static void SetPersistent(this ICoreObject coreObject)
        {
            (coreObject as CoreObjectInMemory)?.SetPersistent();
        }

        /// <summary>The library type the object derives from (CoreLibraryType.IsDerivedFrom), or null.</summary>
        public static ICoreObject GetLibraryType(this ICoreObject coreObject)
        {
            return coreObject.GetLinkedObject(CoreLibraryType.IsDerivedFrom);
        }
    }
}
