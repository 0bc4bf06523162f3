namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using Siemens.Automation.Basics.Collections.Generic;

    /// OOP high-level language support helper routines
    public static class OOPHelper
    {
        /// <summary>
        /// Follows the BaseClass chain from classBlockForBaseClass and returns true if it reaches
        /// classBlock, a class already in the set, or another cycle. Reaching null means no cycle.
        /// </summary>
        public static bool IsCircularBaseClass(IClassBlock classBlock, IClassBlock classBlockForBaseClass, PEHashSet<IClassBlock> alreadyProcessedBaseClasses)
        {
            if (classBlock == null)
            {
                throw new ArgumentNullException(nameof(classBlock));
            }

            bool isCircularBaseClass = false;
            if (classBlockForBaseClass != null)
            {
                // A class found in the set counts as circular, so a set shared across calls marks
                // any chain that leads into a cycle found earlier. Only the class that closes the
                // cycle, or leads into another cycle, is added to the set, not the classes passed on the way.
                if (alreadyProcessedBaseClasses.Contains(classBlockForBaseClass))
                {
                    isCircularBaseClass = true;
                }
                else if (classBlock == classBlockForBaseClass)
                {
                    isCircularBaseClass = true;
                    alreadyProcessedBaseClasses.Add(classBlockForBaseClass);
                }
                else if (LeadsIntoForeignCycle(classBlock, classBlockForBaseClass, alreadyProcessedBaseClasses))
                {
                    isCircularBaseClass = true;
                    alreadyProcessedBaseClasses.Add(classBlockForBaseClass);
                }
                else
                {
                    IClassBlock nextClassBlock = classBlockForBaseClass.BaseClass;
                    isCircularBaseClass = IsCircularBaseClass(classBlock, nextClassBlock, alreadyProcessedBaseClasses);
                }
            }

            return isCircularBaseClass;
        }

        private static bool LeadsIntoForeignCycle(IClassBlock classBlock, IClassBlock classBlockForBaseClass, PEHashSet<IClassBlock> alreadyProcessedBaseClasses)
        {
            var visitedClasses = new System.Collections.Generic.HashSet<IClassBlock>();
            for (IClassBlock current = classBlockForBaseClass; current != null && current != classBlock && !alreadyProcessedBaseClasses.Contains(current); current = current.BaseClass)
            {
                if (!visitedClasses.Add(current))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
