/*
 * Wraps an F-object as a supplement that forwards identity, state, navigation and most properties
 * to it, while tracking a disposed state of its own. The invalidation and property change events
 * subscribe straight on the F-object, while ObjectDisposed belongs to the supplement. Setters and
 * Delete check for disposal and then write through to the F-object; getters do not check. Equality
 * and the hash code combine the concrete supplement type with the F-object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Base of the supplement objects: a supplement adds a facet to an F-object and wraps the same core
    /// object, so the F-object members are handed on to the F-object it supplements.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{DebugString(),nq}")]
    public abstract class FailsafeSupplementObjectBase<T> : IFSupplementObject<T>, IDisposable, ICheckDisposed
        where T : class, IFObject
    {
        /// <summary>
        /// Set only by Dispose; CheckForDisposed and IsValid read it.
        /// </summary>
        private bool m_IsDisposed;

        protected FailsafeSupplementObjectBase(T fObject)
        {
            // A null F-object throws here, so the forwarding members can use FObject without a
            // null check.
            FObject = fObject ?? throw new ArgumentNullException(nameof(fObject));
        }

        /// <summary>
        /// Raised by the first Dispose call only, then cleared.
        /// </summary>
        public event EventHandler ObjectDisposed;

        /// <summary>
        /// Handlers go straight onto the F-object's event, so the supplement keeps no handler list
        /// for it.
        /// </summary>
        public event EventHandler ObjectInvalidated
        {
            add { FObject.ObjectInvalidated += value; }
            remove { FObject.ObjectInvalidated -= value; }
        }

        /// <summary>
        /// Same forwarding as ObjectInvalidated: property changes raised by the F-object reach
        /// these handlers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { FObject.PropertyChanged += value; }
            remove { FObject.PropertyChanged -= value; }
        }

        /// <summary>
        /// Gets the F-object this supplement belongs to.
        /// </summary>
        public T FObject { get; }

        /// <summary>
        /// Gives the non-generic interface the same F-object, typed as IFObject.
        /// </summary>
        IFObject IFSupplementObject.FObject => FObject;

        /// <summary>
        /// Gets the core object of the supplemented F-object.
        /// </summary>
        protected ICoreObject CoreObject => FObject.ExtractEncapsulatedCoreObject();

        bool ICheckDisposed.IsDisposed => m_IsDisposed;

        public ObjectId Id => FObject.Id;

        public TypeId TypeId => FObject.TypeId;

        public long InstanceId => FObject.InstanceId;

        public string Name
        {
            get { return FObject.Name; }
            // Writing after Dispose throws ObjectDisposedException; reading still forwards.
            set { CheckForDisposed(); FObject.Name = value; }
        }

        /// <summary>
        /// False after Dispose even while the F-object itself is still valid.
        /// </summary>
        public bool IsValid => !m_IsDisposed && FObject.IsValid;

        public bool IsRegisterAllowed => FObject.IsRegisterAllowed;

        public bool IsDeleting => FObject.IsDeleting;

        public bool IsDeleted => FObject.IsDeleted;

        public bool IsReadOnly => FObject.IsReadOnly;

        public bool IsInLibraryPersistence => FObject.IsInLibraryPersistence;

        public bool IsInReadOnlyPersistence => FObject.IsInReadOnlyPersistence;

        public IFailsafeObjectFactory FailsafeObjectFactory => FObject.FailsafeObjectFactory;

        public bool IsFailsafe
        {
            get { return FObject.IsFailsafe; }
            set { CheckForDisposed(); FObject.IsFailsafe = value; }
        }

        public bool HasFailsafeIntent
        {
            get { return FObject.HasFailsafeIntent; }
            set { CheckForDisposed(); FObject.HasFailsafeIntent = value; }
        }

        public bool IsFailsafeCompliant
        {
            get { return FObject.IsFailsafeCompliant; }
            set { CheckForDisposed(); FObject.IsFailsafeCompliant = value; }
        }

        public bool IsNotUserCompareRelevant
        {
            get { return FObject.IsNotUserCompareRelevant; }
            set { CheckForDisposed(); FObject.IsNotUserCompareRelevant = value; }
        }

        public string SubType
        {
            get { return FObject.SubType; }
            set { CheckForDisposed(); FObject.SubType = value; }
        }

        public void Delete()
        {
            // A disposed supplement throws before the F-object is deleted.
            CheckForDisposed();
            FObject.Delete();
        }

        public ICoreObject ExtractEncapsulatedCoreObject()
        {
            return CoreObject;
        }

        public TSupplement GetSupplement<TSupplement>() where TSupplement : class, IFSupplementObject
        {
            // Looked up through the F-object, so any supplement of one F-object reaches the same
            // sibling supplements.
            return FObject.GetSupplement<TSupplement>();
        }

        public IEnumerable<TF> GetAggregatedElements<TF>(bool deep = false) where TF : class, IFObject
        {
            return FObject.GetAggregatedElements<TF>(deep);
        }

        public TF GetAggregatingElement<TF>() where TF : class, IFObject
        {
            return FObject.GetAggregatingElement<TF>();
        }

        public IEnumerable<TF> GetChildren<TF>() where TF : class, IFObject
        {
            return FObject.GetChildren<TF>();
        }

        public TF GetParent<TF>() where TF : class, IFObject
        {
            return FObject.GetParent<TF>();
        }

        /// <summary>
        /// Two supplements are equal when they are of one type and supplement equal F-objects.
        /// </summary>
        public bool Equals(IFObject other)
        {
            var supplement = other as FailsafeSupplementObjectBase<T>;
            // The concrete types must match exactly, so two supplement types over one F-object are
            // not equal, and an F-object that is not such a supplement never equals this one.
            return supplement != null && GetType() == supplement.GetType() && FObject.Equals(supplement.FObject);
        }

        public override bool Equals(object obj)
        {
            // An argument that is not an IFObject becomes null and compares false.
            return Equals(obj as IFObject);
        }

        public override int GetHashCode()
        {
            // Includes the concrete type to agree with Equals, which also requires equal types.
            return GetType().GetHashCode() ^ FObject.GetHashCode();
        }

        /// <summary>
        /// Only the first call releases the supplement and raises ObjectDisposed.
        /// </summary>
        public void Dispose()
        {
            if (m_IsDisposed)
            {
                // Later calls stop here, so OnDispose and ObjectDisposed run at most once.
                return;
            }
            // Runs while the flag is still false, so derived cleanup may use members guarded by
            // CheckForDisposed.
            OnDispose();
            ObjectDisposed?.Invoke(this, EventArgs.Empty);
            // Dropping the handlers after notifying them releases the subscribers' references.
            ObjectDisposed = null;
            // Set last: if OnDispose or a handler throws, the supplement stays undisposed and
            // Dispose can run again.
            m_IsDisposed = true;
        }

        /// <summary>
        /// Releases what the derived supplement holds.
        /// </summary>
        protected virtual void OnDispose()
        {
        }

        /// <summary>
        /// Guard for the setters and Delete.
        /// </summary>
        protected void CheckForDisposed()
        {
            if (m_IsDisposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        protected void CheckForIsValid()
        {
            // Disposal is checked first, so a disposed supplement reports ObjectDisposedException
            // rather than invalidity.
            CheckForDisposed();
            if (!IsValid)
            {
                // The message takes Name from the F-object.
                throw new InvalidOperationException("The encapsulated core object " + Name + " is not valid.");
            }
        }

        /// <summary>
        /// Text shown by the DebuggerDisplay attribute: type name followed by Name, OID and Valid,
        /// separated by spaces.
        /// </summary>
        protected virtual string DebugString()
        {
            var sb = new StringBuilder();
            sb.Append(GetType().Name);
            sb.Append(" Name=" + Name);
            sb.Append(string.Format(" OID={0}", Id));
            sb.Append(string.Format(" Valid={0}", IsValid));
            return sb.ToString();
        }
    }
}
