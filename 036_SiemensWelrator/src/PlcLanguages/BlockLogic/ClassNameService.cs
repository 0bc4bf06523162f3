#region Using Directives

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;
using System.Linq;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Service that provides utility functions for classes - MethodNames and MemberNames
    /// </summary>
    public class ClassNameService : IClassNameService
    {
        /// <summary>
        /// find the method case-insensitive with to the name passed in the class
        /// </summary>
        /// <param name="classBlock">the class block</param>
        /// <param name="name">name of the method</param>
        /// <returns>the matching method if found, else null</returns>
        public IMethodBlock FindMethodInClass(IClassBlock classBlock, string name)
        {
            IMethodBlock methodBlock = null;
            // The first match in MethodBlocks order is returned when names differ only by case.
            foreach (IMethodBlock methodInClass in classBlock.MethodBlocks)
            {
                if (string.Equals(methodInClass.Name, name, StringComparison.InvariantCultureIgnoreCase))
                {
                    methodBlock = methodInClass;
                    break;
                }
            }
            return methodBlock;
        }

        /// <summary>
        /// find the member case-insensitive with to the name passed in the class block
        /// </summary>
        /// <param name="classBlock">the class block</param>
        /// <param name="name">name of the member</param>
        /// <returns>IMember if member is found; null if member is not found</returns>
        public IMember FindNameInClassMembers(IClassBlock classBlock, string name)
        {
            // This searches only the member-name view of this class's own interface. Base classes
            // are not searched here.
            return classBlock.BlockInterface.CreateStructuralView(ViewElements.MemberName).FirstOrDefault(
                member => string.Equals(member.Name, name, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// recursively search the method case-insensitive with to the name passed in the class or its base classes
        /// </summary>
        /// <param name="classBlock">the class block</param>
        /// <param name="name">name of the method</param>
        /// <returns>the matching method if found, else null</returns>
        public IMethodBlock FindMethodInClassRecursive(IClassBlock classBlock, string name)
        {
            IMethodBlock result;
            do
            {
                result = FindMethodInClass(classBlock, name);
                // The search goes up the BaseClass chain. It stops at the first hit, at the root,
                // or at a base that is deleted, being deleted, or a TRef; such a base is not
                // searched.
                classBlock = classBlock.BaseClass;
            } while (result == null && (classBlock != null && (!classBlock.CoreObject.IsDeleted && !classBlock.CoreObject.IsDeleting && !classBlock.CoreObject.IsTRef)));

            return result;
        }

        /// <summary>
        ///  recursively search the member case-insensitive with to the name passed in the class block and its base classes
        /// </summary>
        /// <param name="classBlock">the class block</param>
        /// <param name="name">name of the member</param>
        /// <returns>IMember if member is found; null if member is not found</returns>
        public IMember FindNameInClassMembersRecursive(IClassBlock classBlock, string name)
        {
            IMember result;
            do
            {
                result = FindNameInClassMembers(classBlock, name);
                // This walks the same base-class chain with the same stop rules as the method
                // search.
                classBlock = classBlock.BaseClass;
            } while (result == null && (classBlock != null && (!classBlock.CoreObject.IsDeleted && !classBlock.CoreObject.IsDeleting && !classBlock.CoreObject.IsTRef)));

            return result;
        }

        /// <summary>
        /// recursively search the method or member case-insensitive in the class and its base classes
        /// </summary>
        /// <param name="classBlock">the class block</param>
        /// <param name="name">name of the method or member to be searched</param>
        /// <returns>true if method or member was found; false if method or member was not found</returns>
        public bool ContainsNameInMethodOrMemberRecursive(IClassBlock classBlock, string name)
        {
            // Methods are searched first; members are searched only when no method matches.
            if (FindMethodInClassRecursive(classBlock, name) != null
                || FindNameInClassMembersRecursive(classBlock, name) != null)
            {
                return true;
            }

            return false;
        }
    }
}
