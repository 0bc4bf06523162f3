namespace Siemens.Welrator.Lang.IPI.BL.MemberStructureData
{
    using Siemens.Welrator.Lang.Common.BlockInterface;
    using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;
    using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
    using Siemens.Welrator.PlcLanguages.BlockInterface.Ipi;
    using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Container on top of <see cref="IpiMemberBase" /> instances
    /// </summary>
    internal abstract class MemberStructureDataContainerUsingIPIMemberBase : IMemberStructureDataContainer
    {
        /// <summary>
        /// Construct a container. Unify with children
        /// </summary>
        protected MemberStructureDataContainerUsingIPIMemberBase(IpiMemberBase parent, MsdViewElements viewElements)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            IpiParent = parent;
            MsdViewElements = viewElements;
        }

        /// <summary>
        /// Returns the contained IEnumerator.
        /// </summary>
        /// <returns>The contained IEnumerator</returns>
        public abstract IEnumerator<IMemberStructureData> GetEnumerator();

        /// <summary>
        /// Number of members in the container
        /// </summary>
        public abstract int Count
        {
            get;
        }

        /// <summary>
        /// Returns true if a specific MemberStructureData is contained in the Container, otherwise false.
        /// </summary>
        /// <param name="member">The MemberStructureData to look for.</param>
        /// <returns>True if a specific MemberStructureData is contained in the Container, otherwise false.</returns>
        public abstract bool Contains(IMemberStructureData member);

        /// <summary>
        /// Gets the index of a specific MemberStructureData.
        /// </summary>
        /// <param name="member">The MemberStructureData to look for.</param>
        /// <returns>The index of the specific MemberStructureData (0 based) or -1 if it can not be found.</returns>
        public abstract int IndexOf(IMemberStructureData member);

        /// <summary>
        /// Find a specific MemberStructureData by name.
        /// </summary>
        /// <param name="newPathPart"></param>
        public abstract IMemberStructureData FindByAccessPathPart(AccessPathPart newPathPart);

        /// <summary>
        /// Evtalin specific member by its index.
        /// </summary>
        public virtual IMemberStructureData this[int index]
        {
            get
            {

                // Every index read wraps the child in a new member data object; an index out of
                // range fails in the underlying children list.
                return MemberStructureDataUsingIPIMember.Create(IpiParent.Children[index], MsdViewElements);
            }
        }
        internal IpiMemberBase IpiParent { get; }


        /// <summary>
        /// Implements the non generic IEnumerator interface as required by C# for collections.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Returns the parent of the container.
        /// </summary>
        /// <value></value>
        public IMemberStructureDataBase Parent
        {
            get
            {
                // The parent is either a member or the member view at the top. Anything that is
                // not an IpiMember must therefore be an IpiMemberView, or this cast throws.
                if (IpiParent is IpiMember parent)
                {
                    return MemberStructureDataUsingIPIMember.Create(parent, MsdViewElements);
                }
                else
                {
                    return MemberStructureDataViewUsingIPIMember.Create((IpiMemberView)IpiParent, MsdViewElements);
                }
            }
        }

        /// <summary>
        /// TypeData
        /// </summary>
        public virtual IUnifiedTypeData TypeData
        {
            get
            {
                // The base container has no type data of its own; only derived containers that
                // override this property can supply it.
                throw new NotSupportedException();
            }
        }

        public MsdViewElements MsdViewElements
        {
            get;
        }
    }
}
