using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// Class that can compare the different program structure items to arrange them.
    /// </summary>
    class DependencyStructureComparer : IComparer<DependencyTreeItem>
    {
        /// <summary>
        /// compare two different type items- used to generate the dependency structure list.
        /// </summary>
        /// <param name="x">Left side item.</param>
        /// <param name="y">Right side item.</param>
        /// <returns>0 if both are equal, a positive value if x should be after y or
        /// a negative value if x should be before y.</returns>
        public int Compare(DependencyTreeItem x, DependencyTreeItem y)
        {
            
            if (x == null)
            {
                if (y == null)
                    return 0;                
                return -1;
                }
            else if (y == null)
            {
                return 1;
            }

            // Name must not be null on either item, or this throws.
            int lengthCompare = x.Name.Length.CompareTo(y.Name.Length);

            if (lengthCompare != 0)
                return lengthCompare;
            
            // CompareTo is culture-sensitive and only orders names of the same length.
            return x.Name.CompareTo(y.Name);
            }
        }
    }
