// Stand-in for the host framework's object frame: an object's reference, the text that names it (here its id).
namespace Siemens.Automation.ObjectFrame
{
    public static class CoreObjectReferenceExtensions
    {
        /// <summary>The text that names the object: the same object gives the same text, other objects other texts.</summary>
        public static string GetObjectReference(this ICoreObject coreObject)
        {
            return coreObject.Id.ToString();
        }

        /// <summary>As <see cref="GetObjectReference(ICoreObject)"/>: the reference names the object whatever the options.</summary>
        public static string GetObjectReference(this ICoreObject coreObject, ReferenceOptions options)
        {
            return GetObjectReference(coreObject);
        }
    }
}
