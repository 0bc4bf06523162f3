using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// Class that can compare the different program structure items to arrange them.
    /// </summary>
    class CallStructureComparer : IComparer<IDomainGridObject>
    {
        /// <summary>
        /// Compare two different type items- used to generate the CallStructureList.
        /// </summary>
        /// <param name="a">Left side item.</param>
        /// <param name="b">Right side item.</param>
        /// <returns>0 if both are equal, a positive value if a should be after b or
        /// a negative value if a should be before b.</returns>
        public int Compare(IDomainGridObject a, IDomainGridObject b)
        {
            CallTreeItem objectA = a as CallTreeItem;
            CallTreeItem objectB = b as CallTreeItem;

            // Anything that is not a CallTreeItem counts as null, and two such entries compare
            // equal.
            if (objectA == null)
            {
                if (objectB == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else if (objectB == null)
            {
                return 1;
            }

            // string.Compare uses the current culture, so the order can change with the UI
            // culture.
            int retValue = string.Compare(objectA.Name, objectB.Name);

            if (retValue != 0)
            {
                return retValue; 
            }
            // Calls CompareTo on the returned attribute state; if it is null this throws.
            retValue = objectA.GetAttributeState("CallStructureTree").CompareTo(objectB.GetAttributeState("CallStructureTree"));

            if (retValue != 0)
            {
                return retValue;
            }
            return objectA.GetAttributeState("IconColumn").CompareTo(objectB.GetAttributeState("IconColumn"));
        }
    }
}
