using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Extensions;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects
{
    /// <summary>
    /// The debugger shows DebugString, so overrides of it change the debugger display.
    /// </summary>
    [DebuggerDisplay("{DebugString(),nq}")]
    internal abstract class FailsafeObjectBase :
        IFObject,
        IEquatable<IFObject>,
        IRelatedFObjects,
        INotifyPropertyChanged,
        IPreDeletableFObject,
        IDisposable,
        ICheckDisposed
    {
        #region Fields

        /// <summary>
        /// The id of <see cref="CoreObject"/>
        /// </summary>
        private readonly ObjectId m_ObjectId;

        /// <summary>
        /// The id of the persistence of <see cref="CoreObject"/>
        /// </summary>
        private readonly Guid m_CorePersistenceId;

        /// <summary>
        /// Indicates whether the F-object has been pre-deleted.
        /// </summary>
        private bool m_IsPreDeleted;

        /// <summary>
        /// Indicates whether this instance has been disposed or not.
        /// </summary>
        private bool m_IsDisposed;

        /// <summary>
        /// The handlers that are invoked when <see cref="ObjectInvalidated"/> is raised.
        /// </summary>
        /// <seealso cref="ObjectInvalidated"/>
        /// <seealso cref="InvokeObjectInvalidated"/>
        private EventHandler m_InvalidationHandlers;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor from an object frame object.
        /// </summary>
        /// <concise>This constructor is protected because derived classes are visible but their constructors should not be.</concise>
        /// <param name="coreObject">The object frame object being encapsulated.</param>
        /// <param name="failsafeObjectFactory">The factory to create F-Objects.</param>
        protected FailsafeObjectBase(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory)
        {
            CoreObject = coreObject ?? throw new ArgumentNullException("coreObject");
            FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException("failsafeObjectFactory");
            // Registration is allowed by default; derived classes can turn it off through the
            // protected setter.
            IsRegisterAllowed = true;
            // The ids are cached at construction so that Equals and GetHashCode never touch
            // CoreObject. They keep working, and keep returning the same result, after disposal or
            // deletion.
            m_ObjectId = coreObject.Id;
            m_CorePersistenceId = coreObject.Persistence.Id;
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised once when this instance is disposed.
        /// </summary>
        public event EventHandler ObjectDisposed;

        #endregion

        #region Properties

        /// <summary>
        /// Gets encapsulated CoreObject.
        /// </summary>
        protected ICoreObject CoreObject { get; }

        /// <summary>
        /// Gets the factory to create F-Objects.
        /// </summary>
        public IFailsafeObjectFactory FailsafeObjectFactory { get; }

        /// <summary>
        /// OID as internal ID of CoreObject
        /// </summary>
        public ObjectId Id => CoreObject.Id;

        /// <summary>
        /// Type Id of underlying CoreObject
        /// </summary>
        public TypeId TypeId
        {
            get
            {
                CheckForDisposed();
                return CoreObject.GetObjectType().Id;
            }
        }

        /// <summary>
        /// The instance ID for the F-object, derived from the bytes of the OID of the CoreObject.
        /// It should not be used to identify objects!
        /// </summary>
        public long InstanceId
        {
            get
            {
                // Reads 8 bytes at offsets 6 to 13 of the OID bytes, so the array must hold at
                // least 14 bytes or BitConverter throws. Byte order follows the machine's
                // endianness. Different OIDs can share these bytes, which is why the value must
                // not identify objects.
                return BitConverter.ToInt64(CoreObject.Id.ToByteArray(), 6);
            }
        }

        /// <summary>
        /// The name property
        /// </summary>
        public string Name
        {
            get
            {
                // No disposal check, so the name stays readable after Dispose; only the setter
                // throws.
                return CoreObject.GetName();
            }
            set
            {
                CheckForDisposed();
                CoreObject.SetName(value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the encapsulated CoreObject has been deleted.
        /// </summary>
        /// <seealso cref="IsDeleting"/>
        public bool IsDeleted
        {
            get
            {
                // No disposal check, so this stays readable after Dispose.
                return CoreObject.IsDeleted;
            }
        }

        /// <summary>
        /// Gets whether F-Object wrapper and underlying core object are valid.
        /// </summary>
        /// <seealso cref="CoreObjectExtensions.IsValidNoRef(ICoreObject)"/>
        public bool IsValid
        {
            get
            {
                // The flags are checked before CoreObject is queried. IsValid therefore returns
                // false instead of throwing on a disposed wrapper, which DebugString and
                // CheckForIsValid rely on.
                if (((ICheckDisposed)this).IsDisposed || m_IsPreDeleted)
                {
                    return false;
                }
                return CoreObject.IsValidNoRef();
            }
        }

        /// <summary>
        /// An event that gets invoked when the encapsulating F-Object is no longer valid. 
        /// </summary>
        /// <seealso cref="IsValid"/>
        public event EventHandler ObjectInvalidated
        {
            add
            {
                m_InvalidationHandlers += value;
            }
            remove
            {
                m_InvalidationHandlers -= value;
            }
        }

        /// <summary>
        /// Gets whether the object is allowed to be registered in the Core object or not.
        /// </summary>
        public bool IsRegisterAllowed { get; protected set; }

        /// <summary>
        /// Indicates whether the encapsulated CoreObject will be or is deleted.
        /// </summary>
        /// <seealso cref="IsDeleted"/>
        public bool IsDeleting
        {
            get
            {
                CheckForDisposed();
                return CoreObject.IsDeleting;
            }
        }

        /// <summary>
        /// Determines whether the associated core object is read-only or not.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                // No disposal check, so this stays readable after Dispose.
                return CoreObject.IsReadOnly;
            }
        }

        /// <summary>
        /// Deletes the encapsulated CoreObject unless it is already being deleted or deleted.
        /// </summary>
        public virtual void Delete()
        {
            CheckForDisposed();

            // Skips the call when deletion is already under way or done, so repeated Delete calls
            // do not delete twice.
            if (!IsDeleting && !CoreObject.IsDeleted)
            {
                CoreObject.Delete();
            }
        }

        /// <summary>
        /// Determines whether the associated core object is in a library persistence or not.
        /// </summary>
        public bool IsInLibraryPersistence
        {
            get
            {
                CheckForDisposed();
                var envType = CoreObject.Context.EnvironmentType;
                // Both SystemManager and Library environments count as library persistence.
                return envType == EnvironmentType.SystemManager || envType == EnvironmentType.Library;
            }
        }

        /// <summary>
        /// Indicates whether the core object is in a read-only persistence or not.
        /// </summary>
        public bool IsInReadOnlyPersistence
        {
            get
            {
                CheckForDisposed();
                return CoreObject.Persistence.IsReadOnly;
            }
        }

        /// <summary>
        /// Gets or sets the failsafe status from the encapsulated CoreObject.
        /// </summary>
        /// <seealso cref="IFailSafe.IsFailSafe"/>
        public bool IsFailsafe
        {
            get
            {
                return GetFailsafeAttributeProperty(x => x.IsFailSafe);
            }
            set
            {
                CheckForDisposed();
                // OnFailsafeChanged runs only when an attribute set exists and the value actually
                // changes. Without an attribute set, the assignment is ignored.
                if (TryGetFailSafeAttributes(out var old) && value != old.IsFailSafe)
                {
                    old.IsFailSafe = value;
                    OnFailsafeChanged();
                }
            }
        }

        /// <summary>
        /// The intent to create this element as failsafe under certain circumstances.
        /// </summary>
        public bool HasFailsafeIntent
        {
            get
            {
                return GetFailsafeAttributeProperty(x => x.HasFailsafeIntent);
            }
            set
            {
                CheckForDisposed();
                if (TryGetFailSafeAttributes(out var old) && value != old.HasFailsafeIntent)
                {
                    old.HasFailsafeIntent = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the object is valid F-Compliant.
        /// </summary>
        /// <seealso cref="IFailSafe.IsFailsafeCompliant"/>
        public bool IsFailsafeCompliant
        {
            get
            {
                return this.GetFailsafeAttributeProperty(x => x.IsFailsafeCompliant);
            }
            set
            {
                CheckForDisposed();
                if (this.TryGetFailSafeAttributes(out var old) && value != old.IsFailsafeCompliant)
                {
                    old.IsFailsafeCompliant = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the encapsulated CoreObject should be excluded from CompareService.
        /// </summary>
        public bool IsNotUserCompareRelevant
        {
            get
            {
                CheckForDisposed();
                // Bit value 2 of FailSafeAttributes holds this flag. Without an IFailSafe
                // attribute set, the result is false.
                return TryGetFailSafeAttributes(out var result) && (result.FailSafeAttributes & 2) == 2;
            }
            set
            {
                CheckForDisposed();
                if (!TryGetFailSafeAttributes(out var result))
                {
                    return;
                }

                if (value)
                {
                    // Only bit value 2 changes and the other bits are kept. For example, 5 becomes
                    // 7 here and 7 becomes 5 in the else branch.
                    result.FailSafeAttributes |= 2;
                }
                else
                {
                    result.FailSafeAttributes &= ~2;
                }
            }
        }

        /// <summary>
        /// Gets or sets the subtype stored in the core attributes of the encapsulated CoreObject.
        /// </summary>
        /// <seealso cref="CoreObjectExtensions.GetCoreAttributes(ICoreObject, bool)"/>
        public string SubType
        {
            get
            {
                return CoreObject.GetCoreAttributes(true).Subtype;
            }
            set
            {
                CheckForDisposed();
                CoreObject.GetCoreAttributes(true).Subtype = value;
            }
        }

        #endregion

        #region Methods

        #region IFObject specific Methods

        /// <summary>
        /// Get a supplement object.
        /// </summary>
        /// <typeparam name="TSupplement">The supplement type.</typeparam>
        /// <returns>The supplement interface type.</returns>
        public TSupplement GetSupplement<TSupplement>() where TSupplement : class, IFSupplementObject
        {
            if (!FailsafeObjectFactory.TryCreate(this, out TSupplement supplement))
            {
                // Returns null when the factory cannot create the supplement for this object.
                return default(TSupplement);
            }
            return supplement;
        }

        #endregion

        #region related F-Objects

        /// <summary>
        /// Gets a managed object that encapsulates the object frame (C#) implementation of the object model.
        /// </summary>
        /// <returns>An instance of the encapsulated Core Object.</returns>
        public ICoreObject ExtractEncapsulatedCoreObject()
        {
            return CoreObject;
        }

        /// <summary>
        /// Determines if a F-Object exists which encapsulates the target of the Core Object.
        /// </summary>
        /// <param name="fCpu">A F-Object which encapsulate the target of core object.</param>
        /// <returns>
        /// True if a F-Object for target of core object has been successfully created; false otherwise.
        /// </returns>
        public bool TryGetTarget(out IFCpu fCpu)
        {
            // The cast throws InvalidCastException if the factory does not implement
            // IAbstractFailsafeObjectFactory<ICoreObject>.
            return ((IAbstractFailsafeObjectFactory<ICoreObject>)FailsafeObjectFactory).TryCreate(CoreObject.GetTarget(), out fCpu);
        }

        #endregion

        #region IPreDeletableFObject Interface

        void IPreDeletableFObject.PreDelete()
        {
            m_IsPreDeleted = true;
            // Setting the flag first means handlers already see IsValid as false.
            InvokeObjectInvalidated();
        }

        void IPreDeletableFObject.UndoPreDelete()
        {
            m_IsPreDeleted = false;
        }

        bool IPreDeletableFObject.IsPreDeleted
        {
            get { return m_IsPreDeleted; }
        }

        #endregion

        #region ICheckDisposed Interface

        bool ICheckDisposed.IsDisposed
        {
            get
            {
                return m_IsDisposed;
            }
        }

        #endregion

        #region IDisposable Interface

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public virtual void Dispose()
        {
            // Only the first call raises ObjectDisposed and ObjectInvalidated.
            if (m_IsDisposed)
            {
                // If it is called a second time, nothing should be done at all.
                return;
            }
            // Handlers run before m_IsDisposed is set, so they can still read properties guarded
            // by CheckForDisposed. If a handler throws, the flag stays false and a later Dispose
            // raises the events again.
            InvokeObjectDisposed();
            m_IsDisposed = true;
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnNotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Equality overrides

        /// <summary>
        /// Bad C# fix for 'warning CS0659: 'class' overrides Object.Equals(object) but does not override Object.GetHashCode'
        /// </summary>
        /// <returns>The hashcode made up from m_ObjectId ^ m_CorePersistenceId.</returns>
        public override int GetHashCode()
        {
            // Combines the same two fields that Equals compares, so equal wrappers always yield
            // equal hashes.
            return m_ObjectId.GetHashCode() ^ m_CorePersistenceId.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> to compare with this instance.</param>
        /// <returns>
        /// True if the specified <see cref="T:System.Object"/> is equal to this instance; otherwise, False.
        /// </returns>
        public bool Equals(IFObject obj)
        {
            var f = obj as FailsafeObjectBase;

            // Only wrappers derived from this class can be equal; other IFObject implementations
            // and null return false.
            if (f == null)
            {
                return false;
            }

            // Requires the exact same runtime type, so two different derived wrappers over the
            // same core object are not equal. This keeps the check symmetric.
            if (this.GetType() != f.GetType())
            {
                return false;
            }

            if (m_ObjectId.Equals(f.m_ObjectId))
            {
                return m_CorePersistenceId.Equals(f.m_CorePersistenceId);
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            // Anything that is not an IFObject becomes null and compares unequal.
            return this.Equals(obj as IFObject);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Checks for object validity.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// If IsValid == false.
        /// </exception>
        protected void CheckForIsValid()
        {
            CheckForDisposed();
            if (!IsValid)
            {
                // The message uses Name, which does not check disposal.
                throw new InvalidOperationException(
                    "The encapsulated core object " + this.Name + " is not valid.");
            }
        }

        /// <summary>
        /// Checks for object still alive.
        /// </summary>
        /// <exception cref="ObjectDisposedException">
        /// If IsDisposed == true.
        /// </exception>
        protected void CheckForDisposed()
        {
            // The cast is needed because IsDisposed is an explicit interface member.
            if (((ICheckDisposed)this).IsDisposed)
            {
                throw new ObjectDisposedException(this.GetType().FullName);
            }
        }

        #endregion

        #endregion

        #region Private Methods

        private void InvokeObjectDisposed()
        {
            if (ObjectDisposed != null)
            {
                // Subscribers are removed only after the invocation returns; if one throws, the
                // list is kept and the event can fire again on the next Dispose.
                ObjectDisposed(this, EventArgs.Empty);
                // "ObjectDisposed" is raised only once.
                ObjectDisposed = null;
            }

            // "m_InvalidationHandlers" is called, which has possibly more than one subscriber.
            InvokeObjectInvalidated();
        }

        private void InvokeObjectInvalidated()
        {
            m_InvalidationHandlers?.Invoke(this, EventArgs.Empty);
            // Handlers are dropped after one raise, so PreDelete followed by Dispose notifies each
            // subscriber only once. UndoPreDelete does not restore them, so subscribers must
            // re-register.
            m_InvalidationHandlers = null;
        }

        protected virtual void OnFailsafeChanged()
        {
        }

        private bool TryGetFailSafeAttributes(out IFailSafe failSafeAttributes)
        {
            // A null attribute set makes every failsafe getter return false and every failsafe
            // setter do nothing.
            failSafeAttributes = CoreObject.GetAttributeSet(typeof(IFailSafe), false) as IFailSafe;
            return failSafeAttributes != null;
        }

        private bool GetFailsafeAttributeProperty(Func<IFailSafe, bool> function)
        {
            CheckForDisposed();
            return TryGetFailSafeAttributes(out var old) && function(old);
        }

        /// <summary>
        /// Name, Id and IsValid do not check disposal, so the debugger display still works on a
        /// disposed wrapper.
        /// </summary>
        protected virtual string DebugString()
        {
            var sb = new StringBuilder();
            sb.Append(GetType().GetCompactName());
            sb.Append(" Name=" + this.Name);
            sb.Append(string.Format(" OID={0}", Id));
            sb.Append(string.Format(" Valid={0}", IsValid));
            return sb.ToString();
        }

        #endregion

        /// <summary>
        /// AggregatedElements relation
        /// </summary>
        protected virtual RelationId AggregatedElementsRelationId => FolderData.InRelations.AggregatedElements;

        /// <summary>
        /// Returns the aggregated elements f object.
        /// </summary>
        /// <typeparam name="T">One of the f object types, e.g. IFCpu or IFGlobalResource</typeparam>
        /// <param name="deep">true to search for all f objects that are in sub folders; otherwise only the folder one level below is searched</param>
        /// <returns>
        /// a list of the f objects
        /// </returns>
        public virtual IEnumerable<T> GetAggregatedElements<T>(bool deep = false) where T : class, IFObject
        {
            return this.GetLinkedElements<T>(this.AggregatedElementsRelationId, deep);
        }

        /// <summary>
        /// Returns the parent F-Object of the <see cref="FolderData.AggregatingFolder"/> relation.
        /// </summary>
        /// <typeparam name="T">One of the F-Object types, e.g. IFCpu or IFGlobalResource</typeparam>
        /// <returns>Null or the parent F-Object of this instance.</returns>
        public virtual T GetAggregatingElement<T>() where T : class, IFObject
        {
            // Only the first wrappable linked object is returned; null if there is none.
            return this.GetLinkedElements<T>(FolderData.AggregatingFolder).FirstOrDefault();
        }

        /// <summary>
        /// Returns the children F-Objects of the <see cref="IFObject"/> via the <see cref="FolderData.Children"/> relation.
        /// </summary>
        /// <typeparam name="T">Any sub type of <see cref="IFObject"/>.</typeparam>
        /// <returns>Returns a collection with F-Objects of type <typeparamref name="T"/>. Might be empty if no object matches.</returns>
        public virtual IEnumerable<T> GetChildren<T>() where T : class, IFObject
        {
            return this.GetLinkedElements<T>(FolderData.Children);
        }

        /// <summary>
        /// Returns the parent F-Object of the <see cref="FolderData.Parent"/> relation.
        /// </summary>
        /// <typeparam name="T">One of the F-Object types, e.g. IFCpu or IFGlobalResource</typeparam>
        /// <returns>Null or the parent F-Object of this instance.</returns>
        public virtual T GetParent<T>() where T : class, IFObject
        {
            // Only the first wrappable parent is returned; null if there is none.
            return this.GetLinkedElements<T>(FolderData.Parent).FirstOrDefault();
        }

        /// <summary>
        /// Gets the linked F-Objects based on a specific relation id.
        /// </summary>
        /// <typeparam name="T">One of the F-Object types, e.g. IFCpu or IFGlobalResource</typeparam>
        /// <param name="relId">The relation id</param>
        /// <param name="deep">True to search for all F-Objects that are in sub folders; otherwise only the folder one level below is searched.</param>
        /// <returns>Returns a collection of found F-Objects.</returns>
        public IEnumerable<T> GetLinkedElements<T>(RelationId relId, bool deep = false) where T : class, IFObject
        {
            var result = new List<T>();
            foreach (var coreObject in GetLinkedCoreObjects(CoreObject, relId, deep))
            {
                // Linked objects the factory cannot wrap as T are skipped silently, so the result
                // may be shorter than the link list.
                if (((IAbstractFailsafeObjectFactory<ICoreObject>)FailsafeObjectFactory).TryCreate(coreObject, out T fObject))
                {
                    result.Add(fObject);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the linked core objects based on a specific relation id.
        /// </summary>
        /// <param name="coreObject">The core object</param>
        /// <param name="relId">The relation id</param>
        /// <param name="deep">True to search for all core objects that are in sub folders; otherwise only the folder one level below is searched.</param>
        /// <returns>Returns a collection of found core objects.</returns>
        private IEnumerable<ICoreObject> GetLinkedCoreObjects(ICoreObject coreObject, RelationId relId, bool deep = false)
        {
            var objects = new List<ICoreObject>();
            // Only valid linked objects are requested; a null result is treated as no links.
            var linkedObjects = coreObject.TryGetLinkedObjects(relId, GetLinkedObjectsFlags.ValidObjectsOnly);
            if (linkedObjects != null)
            {
                // Iterates a snapshot, so the result does not depend on the linked collection
                // changing during the walk.
                ICoreObject[] snapshot = linkedObjects.ToArray();
                foreach (ICoreObject item in snapshot)
                {
                    // Recursion follows the same relation into every linked folder. A folder's
                    // descendants are added before the folder itself, and the folder is still
                    // included in the result.
                    if (deep && item.GetObjectType().IsTypeOf(typeof(FolderData)))
                    {
                        objects.AddRange(GetLinkedCoreObjects(item, relId, deep: true).ToArray());
                    }

                    objects.Add(item);
                }
            }

            return objects;
        }
    }
}
