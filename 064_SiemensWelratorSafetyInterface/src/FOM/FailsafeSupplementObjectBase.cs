using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Base of the supplements of an F-object: the F-object members are those of <see cref="FObject"/>,
    /// the supplement adds its own and is disposed on its own.
    /// </summary>
    [DebuggerDisplay(DebugDisplayExtension.DebugDisplay)]
    public class FailsafeSupplementObjectBase<T> : IFSupplementObject<T>, IDisposable, ICheckDisposed
        where T : class, IFObject
    {
        private bool m_IsDisposed;

        public FailsafeSupplementObjectBase(T fObject)
        {
            FObject = fObject ?? throw new ArgumentNullException(nameof(fObject));
        }

        public T FObject { get; }

        IFObject IFSupplementObject.FObject => FObject;

        public ObjectId Id => FObject.Id;

        public TypeId TypeId => FObject.TypeId;

        public long InstanceId => FObject.InstanceId;

        public string Name
        {
            get { return FObject.Name; }
            set { FObject.Name = value; }
        }

        public bool IsValid => !m_IsDisposed && FObject.IsValid;

        public bool IsRegisterAllowed => FObject.IsRegisterAllowed;

        public bool IsDeleting => FObject.IsDeleting;

        public bool IsDeleted => FObject.IsDeleted;

        public bool IsReadOnly => FObject.IsReadOnly;

        public void Delete() => FObject.Delete();

        public bool IsInLibraryPersistence => FObject.IsInLibraryPersistence;

        public bool IsInReadOnlyPersistence => FObject.IsInReadOnlyPersistence;

        public event EventHandler ObjectDisposed;

        public event EventHandler ObjectInvalidated
        {
            add { FObject.ObjectInvalidated += value; }
            remove { FObject.ObjectInvalidated -= value; }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { FObject.PropertyChanged += value; }
            remove { FObject.PropertyChanged -= value; }
        }

        public ICoreObject ExtractEncapsulatedCoreObject() => FObject.ExtractEncapsulatedCoreObject();

        public IFailsafeObjectFactory FailsafeObjectFactory => FObject.FailsafeObjectFactory;

        public bool IsFailsafe
        {
            get { return FObject.IsFailsafe; }
            set { FObject.IsFailsafe = value; }
        }

        public bool HasFailsafeIntent
        {
            get { return FObject.HasFailsafeIntent; }
            set { FObject.HasFailsafeIntent = value; }
        }

        public bool IsFailsafeCompliant
        {
            get { return FObject.IsFailsafeCompliant; }
            set { FObject.IsFailsafeCompliant = value; }
        }

        public bool IsNotUserCompareRelevant
        {
            get { return FObject.IsNotUserCompareRelevant; }
            set { FObject.IsNotUserCompareRelevant = value; }
        }

        public string SubType
        {
            get { return FObject.SubType; }
            set { FObject.SubType = value; }
        }

        public TSupplement GetSupplement<TSupplement>() where TSupplement : class, IFSupplementObject
            => FObject.GetSupplement<TSupplement>();

        public IEnumerable<TF> GetAggregatedElements<TF>(bool deep = false) where TF : class, IFObject
            => FObject.GetAggregatedElements<TF>(deep);

        public TF GetAggregatingElement<TF>() where TF : class, IFObject => FObject.GetAggregatingElement<TF>();

        public IEnumerable<TF> GetChildren<TF>() where TF : class, IFObject => FObject.GetChildren<TF>();

        public TF GetParent<TF>() where TF : class, IFObject => FObject.GetParent<TF>();

        /// <summary>
        /// Two supplements are equal when they are of one type and supplement equal F-objects.
        /// </summary>
        public bool Equals(IFObject other)
        {
            return ReferenceEquals(this, other) ||
                   (other != null && other.GetType() == GetType() &&
                    FObject.Equals(((FailsafeSupplementObjectBase<T>)other).FObject));
        }

        public override bool Equals(object obj) => Equals(obj as IFObject);

        public override int GetHashCode() => FObject.GetHashCode() ^ GetType().GetHashCode();

        bool ICheckDisposed.IsDisposed => m_IsDisposed;

        /// <summary>
        /// Releases the supplement once; the F-object stays.
        /// </summary>
        public void Dispose()
        {
            if (m_IsDisposed)
            {
                return;
            }
            OnDispose();
            ObjectDisposed?.Invoke(this, EventArgs.Empty);
            ObjectDisposed = null;
            m_IsDisposed = true;
        }

        protected virtual void OnDispose()
        {
        }

        protected void CheckForDisposed()
        {
            if (m_IsDisposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        protected void CheckForIsValid()
        {
            CheckForDisposed();
            if (!IsValid)
            {
                throw new InvalidOperationException("The supplemented object " + Name + " is not valid.");
            }
        }

        protected virtual string DebugString()
        {
            var sb = new StringBuilder();
            sb.Append(GetType().GetCompactName());
            sb.Append(" of " + FObject.GetType().GetCompactName());
            sb.Append(" Name=" + Name);
            sb.Append(string.Format(" Valid={0}", IsValid));
            return sb.ToString();
        }
    }
}
