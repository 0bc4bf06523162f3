using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    /// <summary>
    /// Base class for compile interface to handle disposal.
    /// </summary>
    internal class CompileInterfaceBase : IContainedMembersBase<ICompileInterfaceMember>, IDisposable
    {
        #region Fields

        private bool m_IsDisposed;

        #endregion Fields

        /// <summary>
        /// Gets the member creator
        /// </summary>
        /// <returns>Member creator.</returns>
        protected ICompileInterfaceMemberCreatorInternal MemberCreator { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompileInterfaceBase"/> class.
        /// </summary>
        /// <param name="memberCreator">The member creator.</param>
        protected CompileInterfaceBase(ICompileInterfaceMemberCreatorInternal memberCreator)
        {
            // Every member query and Dispose go through MemberCreator, so it must be present from
            // construction on.
            if (memberCreator == null)
            {
                throw new ArgumentNullException(nameof(memberCreator));
            }

            MemberCreator = memberCreator;
            m_IsDisposed = false;
        }

        #region ICompileInterface

        /// <summary>
        /// The children of the root. This are sections or variables of the block. Is never null or empty.
        /// </summary>
        /// <returns>Returns the children of the root.</returns>
        public IEnumerable<ICompileInterfaceMember> Children
        {
            get
            {
                // After Dispose the creator's root may be stale, so all accessors throw
                // ObjectDisposedException instead of reading it.
                CheckForDispose();
                return MemberCreator.RootInterfaceMember.Children;
            }
        }

        /// <summary>
        /// Iterates over all child ICompileInterfaceMember objects in a top donw depth-first order.
        /// In contrast to AllElementaryMembers.
        /// </summary>
        /// <returns>Returns all child ICompileInterfaceMember objects (top donw depth-first order).</returns>
        public IEnumerable<ICompileInterfaceMember> AllMembers
        {
            get
            {
                CheckForDispose();
                return MemberCreator.RootInterfaceMember.AllMembers;
            }
        }

        /// <summary>
        /// Iterates over all ICompileInterfaceMember objects without a value collection as return in a top donw depth-first order.
        /// In contrast to AllMembers.
        /// </summary>
        /// <returns>Returns all child ICompileInterfaceMember objects without value collections (top donw depth-first order).</returns>
        public IEnumerable<ICompileInterfaceMember> AllElementaryMembers
        {
            get
            {
                CheckForDispose();
                return MemberCreator.RootInterfaceMember.AllElementaryMembers;
            }
        }

        /// <summary>
        /// Get child with a specified name or returns null if there is no child with that name.
        /// </summary>
        /// <param name="childName">Child name</param>
        /// <returns>Returns the found child or null if not found.</returns>
        public ICompileInterfaceMember GetChildByNameOrDefault(string childName)
        {
            CheckForDispose();
            // Searches only the direct children of the root, not nested members.
            return MemberCreator.RootInterfaceMember.GetChildByNameOrDefault(childName);
        }

        /// <summary>
        /// Get child with a specified name. Thows an exception if there is no child with that name.
        /// </summary>
        /// <param name="childName">Child name</param>
        /// <returns>Returns the found child.</returns>
        public ICompileInterfaceMember GetChildByName(string childName)
        {
            // GetChildByNameOrDefault performs the dispose check, so a disposed object throws
            // ObjectDisposedException here.
            ICompileInterfaceMember res = GetChildByNameOrDefault(childName);
            if (res != null)
            {
                return res;
            }

            // Thrown for a missing name, with the same message type as Enumerable.Single, so
            // callers see InvalidOperationException.
            throw new InvalidOperationException("The collection does not contain exactly one element.");
        }

        /// <summary>
        /// Sub children of a specified childindex or null if there is no children at this parameter. Root member has index of length 0.
        /// </summary>
        /// <param name="index">Specified parameter index.</param>
        /// <returns>Returns the sub-children at specified parametr or null if there is no sub children.</returns>
        public ICompileInterfaceMember GetChildByArrayIndexOrDefault(int[] index)
        {
            // Always returns null, whatever the index and even after disposal.
            return null;
        }
        #endregion ICompileInterface

        #region IDisposable

        /// <summary>
        /// Dispose this compileinterface. 
        /// </summary>
        public void Dispose()
        {
            // Repeated calls are ignored, so the member creator is disposed at most once from
            // here.
            if (!m_IsDisposed)
            {
                // Disposing the creator fires its Disposed event, and the database then drops its
                // cached entry for the block.
                MemberCreator.Dispose();
                m_IsDisposed = true;
            }
        }

        #endregion IDisposable

        /// <summary>
        /// Checks if this compileinterface has been disposed. If so an exception takes place.
        /// </summary>
        /// <exception cref="ObjectDisposedException">Compileinterface is already disposed.</exception>
        protected void CheckForDispose()
        {
            if (m_IsDisposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }


    }
}
