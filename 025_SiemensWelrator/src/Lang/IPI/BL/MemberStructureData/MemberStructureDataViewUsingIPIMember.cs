namespace Siemens.Welrator.Lang.IPI.BL.MemberStructureData
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices.Browsing;
    using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
    using Siemens.Automation.DomainServices.StructureProvider;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
    using Siemens.Welrator.Lang.Common.BlockInterface;
    using Siemens.Welrator.Lang.Common.BlockInterface.CopyPaste;
    using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;
    using Siemens.Welrator.Lang.IPI.BL._Implementation.IpiMemberAccess;
    using Siemens.Welrator.Lang.IPI.Common;
    using Siemens.Welrator.Lang.IPI.File.Model;
    using Siemens.Welrator.Lang.IPI.Interfaces.MemberStructureData;
    using Siemens.Welrator.PlcLanguages.BlockInterface;
    using Siemens.Welrator.PlcLanguages.BlockInterface.Ipi;
    using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;
    using Siemens.Welrator.PlcLanguages.BlockInterface.Diagnostics;
    using Siemens.Welrator.PlcLanguages.IPI.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// View on top of <see cref="IpiMemberView"/>
    /// </summary>
    internal class MemberStructureDataViewUsingIPIMember : IMemberStructureDataView
    {
        /// <summary>
        /// Create a view based on a <see cref="IpiMemberView"/>.
        /// </summary>
        public static IMemberStructureDataView Create(IpiMemberView memberView, MsdViewElements viewElements)
        {
            return new MemberStructureDataViewUsingIPIMember(memberView, viewElements);
        }

        /// <summary>
        /// Return a new Childrencontainer.
        /// </summary>
        /// <returns>A new enumerable representing the MemberStructureData's elements</returns>
        public IMemberStructureDataContainer Children
        {
            get
            {
                // Array containers are refused here, so this view only ever exposes a plain member
                // container over its children.
                if (m_View.Children is ArrayIpiMemberContainer)
                {
                    throw new InvalidOperationException("view can not be an array container");
                }

                // A new container is built on every read; callers should not expect the same
                // instance back twice.
                return new MemberStructureDataContainerUsingIPIMember(m_View, MsdViewElements);
            }
        }

        /// <summary>
        /// Return the runtime Id of the MemberStructureData of the MemberStructureDataView.
        /// </summary>
        public uint RuntimeId
        {
            get
            {
                return m_View.RuntimeId;
            }
        }

        /// <summary>
        /// Return true if <see cref="CoreObjectOfBlock"/> is defined below
        /// a PLC+; otherwise false.
        /// </summary>
        /// <value>
        /// Return true if <see cref="CoreObjectOfBlock"/> is defined below
        /// a PLC+; otherwise false.
        /// </value>
        public bool BelowPlusPLC
        {
            get
            {
                return m_View.BelowPlusPLC;
            }
        }

        /// <summary>
        /// Return true if <see cref="CoreObjectOfBlock"/> is defined below
        /// a classic PLC; false if below PLC+.
        /// </summary>
        /// <value>
        /// Return true if <see cref="CoreObjectOfBlock"/> is defined below
        /// a classic PLC; false if below PLC+.
        /// </value>
        public bool BelowClassicPLC
        {
            get
            {
                return m_View.BelowClassicPLC;
            }
        }

        /// <summary>
        /// Returns the top level container ( which is a core object of the
        /// database).
        /// </summary>
        public ICoreObject TargetRoot
        {
            get
            {
                return m_View.TargetRoot;
            }
        }

        /// <see cref="IMemberStructureDataBase.WorkingContext"/>
        public IWorkingContext WorkingContext
        {
            get
            {
                return m_View.WorkingContext;
            }
        }

        /// <summary>
        /// Return true, if target is an optimized variables database/PLCDataType/library type,
        /// otherwise false.
        /// </summary>
        public bool IsOptimized
        {
            get { return m_View.IsOptimized; }
        }

        /// <summary>
        /// Return true, if source (PLC) structure is derived from a library type,
        /// otherwise false.
        /// </summary>
        public bool IsDerivedFromLibraryType
        {
            get
            {
                // Library derivation needs both ids set; a type id with an empty version id still
                // counts as not derived.
                var typeProxy = m_View.TypeProxy;
                return typeProxy.TypeId != Guid.Empty &&
                       typeProxy.VersionId != Guid.Empty;
            }
        }

        /// <summary>
        /// Name of the member
        /// </summary>
        public string Name
        {
            get { return m_View.Name; }
        }

        /// <summary>
        /// Returns the MemberStructureDataView that represents the member.
        /// </summary>
        public IMemberStructureDataView UnifiedMemberView
        {
            get { return this; }
        }

        /// <summary>
        /// Returns the type of the structure item.
        /// This is either "FB" or "DB".
        /// </summary>
        /// <value>The type of the structure item.</value>
        public string GetBlockType()
        {
            // The text is the enum name of the block type, so callers that compare against "FB",
            // "SFB" or "FBT" depend on those enum names staying as they are.
            return m_View.BlockType.ToString();
        }

        /// <summary>
        /// Gets core object of the block the member belongs to.
        /// </summary>
        /// <returns>block core object</returns>
        public ICoreObject CoreObjectOfBlock
        {
            get { return m_View.CoreObjectOfBlock; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is instance datablock.
        /// </summary>
        /// <value><c>true</c> if this instance is instance datablock; otherwise, <c>false</c>.</value>
        public bool IsInstanceDatablock
        {
            get
            {
                return (m_View.IsInstanceDatablock);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is datablock.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is datablock; otherwise, <c>false</c>.
        /// </value>
        public bool IsDatablock
        {
            get
            {
                return (m_View.IsDatablock);
            }
        }

        /// <summary>
        /// Returns the service object for the specified type.
        /// </summary>
        /// <param name="serviceType">An object that specifies the type of service object to get.</param>
        /// <returns>
        /// A service object of type <paramref name="serviceType"/> or null if there is no service object of type <paramref name="serviceType"/>.
        /// </returns>
        public object GetService(Type serviceType)
        {
            // These three structure interfaces each get a fresh root wrapper, so two calls never
            // return the same object.
            if (serviceType == typeof(IStructureRoot)
                || serviceType == typeof(IStructureItem)
                || serviceType == typeof(IPropertyContainerExtender))
            {
                return new UnifiedStructureRoot(this);
            }
            if (serviceType == typeof(IWorkingContextProvider))
            {
                return this;
            }
            if (serviceType == typeof(IModelAccess))
            {
                // IsLibraryElement is always false in this class, so this branch always returns a
                // root wrapper and the null return is never reached.
                if (IsLibraryElement == false)
                    return new UnifiedStructureRoot(this);
                return null;
            }
            if (serviceType == typeof(IStrongCommonObjectIdSupport))
            {
                return CommonObjectIdInstance.Instance;
            }

            // Any other service type is passed to the underlying member view, which decides what
            // to return, including null.
            return m_View.GetService(serviceType);
        }

        /// <summary>
        /// Returns true if the MemberStructureData is disposed.
        /// </summary>
        /// <value><c>true</c> if this instance is disposed; otherwise, <c>false</c>.</value>
        public bool IsDisposed
        {
            get
            {
                // The view holds no resources of its own, so it never reports itself as disposed.
                return false;
            }
        }

        /// <summary>
        /// Get the source of the view, i.e. the data that was used to create it.
        /// </summary>
        public IMemberStructureDataView SourceRoot
        {
            get
            {
                // This goes from the source view's structure root back to its block interface
                // item; if the service is missing or of another kind, the cast yields null and the
                // property access throws.
                return ((m_View.SourceView.GetService(typeof(IStructureRoot)) as IUnifiedStructureItemBase).BlockInterfaceItem) as IMemberStructureDataView;
            }
        }

        /// <summary>
        /// Number of the MemberStructureData.
        /// </summary>
        public int Number
        {
            get { return m_View.Number; }
        }

        /// <summary>
        /// Returns the IStructureTarget, the object which can be used to 'manage' the blockInterface. <p/>
        /// This function will only return something if the call is issued by an object with rights to change
        /// the BlockInterface. E.g. A project, a database ...
        /// </summary>
        /// <remarks>
        /// Do not use this function.
        /// </remarks>
        public IStructureTarget Target
        {
            // This can be null when the caller has no rights to manage the block interface.
            get { return Siemens.Welrator.PlcLanguages.Utilities.Toolbox.CoreExtensions.GetService<IStructureTarget>(m_View.TargetRoot); }
        }

        /// <summary>
        /// Calculate total bitsize of MemberStructureData including arrays.
        /// This function is computational complex if called for big arrays with deep structures.
        /// </summary>
        public int BitSize
        {
            get
            {
                // The total is the sum of each direct child's complete bit size, with arrays
                // counted in full; for example, a child of 16 bits plus an array of 4 elements of
                // 8 bits gives 48. An empty view gives 0.
                int value = 0;
                // Every read walks all children again, and nothing is cached.
                foreach (var memberView in m_View.Children)
                {
                    value += memberView.CompleteBitsize;
                }
                return value;
            }
        }

        /// <summary>
        /// Returns the MSD for the member given by the access path, relative to this view.
        /// </summary>
        /// <param name="accessPath">The access path relative to this view.</param>
        /// <returns>The MSD for the member given by the access path relative to this MSD.</returns>
        public AccessResult<IMemberStructureData> Lookup(AccessPath accessPath)
        {
            var memberResult = m_View.Lookup(accessPath);
            IMemberStructureData memberData = null;

            // Member data is built only on success; for any other state the result carries null
            // together with that state, so callers must check the state first.
            if (memberResult.State == AccessLookupResult.Ok)
            {
                memberData = MemberStructureDataUsingIPIMember.Create(memberResult.Member, MsdViewElements);
            }
            return new AccessResult<IMemberStructureData>(memberData, memberResult.State);
        }

        /// <summary>
        /// Gets the MSD view usage instances
        /// </summary>
        public IEnumerable<ValueTuple<string, uint>> GetInstances()
        {
            var collectionOfUsedInstances = new List<ValueTuple<string, uint>>();

            // Only blocks stored as the IPI type are searched; any other block gives an empty list
            // rather than an error.
            if (CoreObjectOfBlock.IsTypeOf(IpiType.FullName))
            {
                var block = CoreObjectOfBlock.GetAttributeSet<IIpiType>();

                // Only FB, FBT, SFB, SDT and UDT block types can have instances, so other block
                // types also give an empty list.
                if (IsValidIpiBlockType(block.BlockType))
                {
                    // The linked-object collection is disposable, so it is released here even if
                    // reading an instance throws.
                    using (var instances = CoreObjectOfBlock.GetLinkedObjects(IpiType.Instances, (GetLinkedObjectsFlags)32))
                    {
                        foreach (var instance in instances)
                        {
                            AddNameAndRidTupleToCollection(instance, ref collectionOfUsedInstances);
                        }
                    }
                }
            }

            return collectionOfUsedInstances;
        }

        /// <summary>
        /// Return the name and rid of the MSD View. Underlaying object is IIpiInstance
        /// </summary>
        private void AddNameAndRidTupleToCollection(ICoreObject instance, ref List<ValueTuple<string, uint>> collectionOfUsedInstances)
        {
            // Every linked instance is expected to carry the IIpiInstance attribute set, because
            // its run-time id is read without a check.
            var instanceRid = instance.GetAttributeSet<IIpiInstance>().RId;
            var instanceName = instance.GetName();

            collectionOfUsedInstances.Add(new ValueTuple<string, uint>(instanceName, instanceRid));
        }

        /// <summary>
        /// Check, if given BlockType is one of IpiBlockType;
        /// </summary>
        /// <returns></returns>
        bool IsValidIpiBlockType(string blockType)
        {
            return blockType == IpiBlockType.FB.ToString() ||
                blockType == IpiBlockType.FBT.ToString() ||
                blockType == IpiBlockType.SFB.ToString() ||
                blockType == IpiBlockType.SDT.ToString() ||
                blockType == IpiBlockType.UDT.ToString();
        }

        /// <summary>
        /// Get the structure elements from the found member to its aggregate root.
        /// </summary>
        /// <param name="foundMember">the member from which to start the structure elements</param>
        /// <param name="offsetToRoot">the offset of foundMember to its aggregate root</param>
        /// <returns>Enumeration of structure elements (contained by the aggregate root)</returns>
        /// <remarks>Only delivers the structure elements but does not cache them in the
        /// unified entry structures.</remarks>
        public IEnumerable<IStructureItem> GenerateMemberList(IMemberStructureData foundMember, int offsetToRoot)
        {
            var currentMtdData = foundMember;
            // This climbs from the found member to its parents while each one sits at relative bit
            // offset 0, since all of them begin at the same address as the found member.
            while (currentMtdData != null && currentMtdData.RelativeBitoffset == 0)
            {
                yield return UnifiedStructureItemBase.CreateStructureItem(currentMtdData);
                currentMtdData = currentMtdData.UnifiedParent as IMemberStructureData;
            }
            // The first ancestor with a nonzero offset is also yielded, and the walk ends there.
            // If the chain runs out first, nothing more is yielded. offsetToRoot is not read.
            if (currentMtdData != null)
            {
                yield return UnifiedStructureItemBase.CreateStructureItem(currentMtdData);
            }
        }

        /// <summary>
        /// Looks up a member based on a <see cref="MSDMemberId"/>. 
        /// </summary>
        /// <param name="memberId">The <see cref="MSDMemberId"/> that should be used to look for the target member.</param>
        /// <returns>The result of the member lookup; <c>null</c> if the target member could not be found.</returns>
        public IMemberStructureData Lookup(MSDMemberId memberId)
        {
            // A new id is built from the path and the indices before lookup, so the underlying
            // view receives its own id object rather than the caller's.
            var result = m_View.Lookup(new MSDMemberId(memberId.IdPath, memberId.Indices));

            if (result == null)
            {
                return null;
            }

            return MemberStructureDataUsingIPIMember.Create(result, MsdViewElements);
        }

        /// <summary>
        /// Looks up a member from this view using an offset and bitsize.
        /// </summary>
        public IMemberStructureData AbsoluteLookup(uint offsetToRoot, int bitSize)
        {
            // The offset alone finds a member; the bit size then confirms the match.
            var memberResult = m_View.AbsoluteLookup(offsetToRoot);
            IMemberStructureData result = null;

            if (memberResult != null)
            {
                // A member at the right offset but with a different complete bit size is treated
                // as not found, so a request for a whole structure never returns its first field.
                if (memberResult.CompleteBitsize == bitSize)
                {
                    result = MemberStructureDataUsingIPIMember.Create(memberResult, MsdViewElements);
                }
            }

            return result;
        }

        /// <summary>
        /// Return the project relevant name of the MSD View
        /// </summary>
        /// <returns></returns>
        public string TypeName
        {
            get
            {
                return m_View.QuotedName;
            }
        }

        /// <summary>
        /// TypeData
        /// </summary>
        public IUnifiedTypeData TypeData
        {
            get
            {
                return new TypeDataUsingIpiMember(m_View.TypeData);
            }
        }

        /// <summary>
        /// The comments for all supported cultures of the project.
        /// </summary>
        public IDictionary<string, string> CommentsForSupportedCultures
        {
            get
            {
                return m_View.Comments;
            }
        }

        /// <summary>
        /// Flag if the Msd is defined in a library;
        /// </summary>
        public bool IsLibraryElement
        {
            get
            {
                return false;
            }
        }

        /// <see cref="IMemberStructureDataBase.HasValidOffsets"/>
        public bool HasValidOffsets
        {
            get
            {
                return true;
            }
        }

        /// <see cref="IMemberStructureDataBase.ContainsTypeErrors"/>
        public bool ContainsTypeErrors
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the comment for a specific culture.
        /// </summary>
        /// <param name="culture">The culture to return the comment from.</param>
        /// <returns>The comment.</returns>
        public string GetCultureSpecificComment(string culture)
        {
            string comment;
            // If the culture is missing, TryGetValue leaves comment as null, so null is returned
            // rather than an exception thrown.
            m_View.Comments.TryGetValue(culture, out comment);
            return comment;
        }

        /// <see cref="IMemberStructureDataBase.SetCommentsOnlyDictionary"/>
        public IDictionary<string, string> SetCommentsOnlyDictionary
        {
            // This returns the same dictionary as CommentsForSupportedCultures, so changes to
            // either one are seen through both.
            get { return CommentsForSupportedCultures; }
        }

        /// <summary>
        /// Returns a clone of this data view using the transformation given by the argument elements.
        /// </summary>
        /// <param name="toElements">The transformation to use for the clone.</param>
        public IMemberStructureDataBase Clone(MsdViewElements toElements)
        {
            // The clone shares the same underlying member view; only the view elements differ.
            return Create(m_View, toElements);
        }

        /// <summary>
        /// Returns the IUnifiedStructureBase implementation used for the clipboard.
        /// </summary>
        public BlockContextInfo BlockContextInfo
        {
            get
            {
                return m_View.CreateContextInfo();
            }
        }

        public IStrongCommonObjectIdSupport CommonObjectIdInstanceSupport
        {
            get
            {
                return CommonObjectIdInstance.Instance;
            }
        }

        /// <summary>
        /// Creates a view on top of the given member view.
        /// </summary>
        private MemberStructureDataViewUsingIPIMember(IpiMemberView memberView, MsdViewElements viewElements)
        {
            // A null member view is rejected here, so every other member can use m_View without
            // checking it.
            if (memberView == null)
            {
                throw new ArgumentNullException("memberView");
            }

            m_View = memberView;
            MsdViewElements = viewElements;
        }

        /// <summary>
        /// Is the view for a user defined or system datatype
        /// </summary>
        public bool IsUserDefinedDataType
        {
            get
            {
                // This can be true only for instance data blocks, and the answer then comes from
                // the source root view.
                return IsInstanceDatablock && this.SourceRoot.IsUserDefinedDataType;
            }
        }

        #region events

        /// <summary>
        /// Internal only - do not use.
        /// </summary>
        public event EventHandler<UnifiedChangedEventArgs> Changed
        {
            // Subscriptions are dropped on purpose because this view never raises change events,
            // so handlers are never called.
            add { }
            remove { }
        }

        /// <summary>
        /// Internal only - do not use.
        /// </summary>
        public event EventHandler<UnifiedAddedEventArgs> Added
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Internal only - do not use.
        /// </summary>
        public event EventHandler<UnifiedDeletedEventArgs> Deleted
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Internal only - do not use.
        /// </summary>
        public event EventHandler<UnifiedChangedEventArgs> GlobalChange
        {
            add { }
            remove { }
        }
        #endregion //events

        /// <summary>
        /// Compare to another view to this view.
        /// This is true if the same or anothe view with equivalent content is the same
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public override bool Equals(object other)
        {
            // Equality is decided by the wrapped member view alone; the view elements are ignored,
            // so clones made with different elements compare equal.
            return (other is MemberStructureDataViewUsingIPIMember) == false ? false : m_View.Equals((((MemberStructureDataViewUsingIPIMember)other).m_View));
        }

        /// <summary>
        /// Forward the request
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The hash is the member view's hash, which keeps it consistent with Equals.
            return m_View.GetHashCode();
        }


        /// <summary>
        /// The underlying member view.
        /// </summary>
        private readonly IpiMemberView m_View;

        /// <summary>
        /// The view elements used to create member structure data.
        /// </summary>
        public MsdViewElements MsdViewElements
        {
            get;
        }


        /// <summary>
        /// Used to provide a custom string representation in the debugger.
        /// </summary>
        public override string ToString()
        {
            return "IPIUnifiedView: name=" + m_View.Name;
        }
    }
}
