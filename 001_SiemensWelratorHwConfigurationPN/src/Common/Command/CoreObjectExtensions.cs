/*
 * Extension methods that identify a core object and describe where it sits in the object tree.
 * GetString walks upward through DetermineParent until no parent is found. It then wraps the
 * object's id and the joined names into a GetCoreObjectByIdentifier call followed by a comment,
 * giving text shaped as a macro line.
 */
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using System;
using System.Text;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command
{
    static class CoreObjectExtensions
    {
        public static String GetIdentifierOfCoreObject(this ICoreObject coreObject)
        {
            if (null == coreObject)
            {
                // A null object yields the string form of ObjectId.Null instead of throwing.
                return ObjectId.Null.ToString();
            }
            return coreObject.Id.ToString();
        }

        public static ICoreObject DetermineParent(this ICoreObject coreObject)
        {
            if (coreObject != null)
            {

                ICoreObject containerObject = null;

                // Device items prefer their Container link; objects of other types, and device
                // items without a container, fall back to GetParent.
                if (coreObject.IsTypeOf(typeof(BaseDeviceItemData)))
                    containerObject = coreObject.GetLinkedObject(BaseDeviceItemData.Container);
                if (null == containerObject)
                    containerObject = coreObject.GetParent();

                return containerObject;
            }
            // Only reached for null input, so null comes back.
            return coreObject;
        }

        internal static string GetString(this ICoreObject coreObject)
        {
            if ((coreObject == null))
            {
                return string.Empty;
            }

            string name = coreObject.GetName();

            ICoreObject coContainer = coreObject;
            do
            {
                coContainer = coContainer.DetermineParent();
                if (coContainer != null)
                {
                    // Example: an object named "B" whose only ancestor is "A" yields "A -> B".
                    name = coContainer.GetName() + " -> " + name;
                }
            }
            while (coContainer != null);

            StringBuilder stbResult = new StringBuilder("\r\nGetCoreObjectByIdentifier(");
            stbResult.Append("\"" + GetIdentifierOfCoreObject(coreObject) + "\"");
            stbResult.Append(")");
            stbResult.Append("/* ");
            stbResult.Append(name);
            stbResult.Append(" */");
            return stbResult.ToString();
        }
    }
}
