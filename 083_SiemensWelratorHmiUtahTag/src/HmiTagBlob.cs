/*
 * HmiTagBlob keeps a per-object dictionary of blob data and exposes it both as a property and
 * through the persist dictionary under the key "BlobData". The getter lazily creates a
 * BlobDataStore, a Hashtable that reports each Add, Remove and indexer write to its parent blob
 * through Touch. When the persisted properties are read, PrepareSave first lets the owning tag
 * fill the dictionary. When they are written, the incoming dictionary is adopted and re-parented
 * to this object.
 */
namespace Siemens.Welrator.Hmi.Utah.Tag;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using System;
/// <implements cref="IHmiTagBlob"/>
[ExcludeFromAudit]
public class HmiTagBlob : HmiObject, IHmiTagBlob {
    /// <summary>
    /// Stays null until BlobData is first read or assigned.
    /// </summary>
    private System.Collections.IDictionary blobData = null;

    /// <summary>
    /// Constructor of the class <see cref="HmiTagBlob"/>.
    /// </summary>
    public HmiTagBlob()
        : base() {
    }

    /// <summary>
    /// This property is used to get and set the member 'BlobData' of the class HmiTagBlob.
    /// </summary>
    public System.Collections.IDictionary BlobData {
        get {
            if (blobData == null) {
                blobData = new HmiTagBlob.BlobDataStore(this);
            }

            return blobData;
        }
        set {
            // Reference comparison: assigning the same instance raises no change notification.
            if (blobData != value) {
                // The previous dictionary is kept so OnObjectChanged can report it as the old
                // value.
                System.Object oldValue = blobData;
                PrepareModification();
                if (value == null) {
                    blobData.Clear();
                } else {
                    blobData = value;
                    // Re-parenting makes the store report its edits to this blob rather than to
                    // its previous owner.
                    if (blobData is HmiTagBlob.BlobDataStore) {
                        ((HmiTagBlob.BlobDataStore)blobData).Parent = this;
                    }
                }
                OnObjectChanged("BlobData", oldValue);
            }
        }
    }

    /// <summary>
    /// Null or empty keys do nothing; otherwise the key's entry is dropped, and Modified is raised
    /// only if the object is not already modified.
    /// </summary>
    public void Touch(string key) {
        if (key != null && !string.Empty.Equals(key)) {
            PrepareModification();
            if (BlobData.Contains(key)) {
                BlobData.Remove(key);
            }

            if (!Modified) {
                OnObjectModified("Modified", true);
            }
        }

    }

    /// <summary>
    /// This property is used to get and set the persist interface of the object.
    /// </summary>
    public override IHmiPersistObject Properties {
        get {
        IHmiPersistObject properties = base.Properties;
            // Runs before BlobData is written so the owning tag can fill the dictionary that gets
            // persisted.
            PrepareSave();
            ((System.Collections.IDictionary)properties)["BlobData"] = BlobData;
          return properties;
        }
        set {
            base.Properties = value;

            // The "as" cast yields null when the stored value is not a dictionary.
            System.Collections.IDictionary tmpblobData=((System.Collections.IDictionary)value)["BlobData"] as System.Collections.IDictionary;
            if (tmpblobData != blobData)
            {
                if (tmpblobData == null)
                {
                   blobData.Clear();
                }
                else
                {
                    blobData = tmpblobData;
                    if (blobData is HmiTagBlob.BlobDataStore)
                        ((HmiTagBlob.BlobDataStore)blobData).Parent = this;
                }
            }

            value.FreeAdditionalProperties();
        }
    }

    /// <summary>
    /// Returns silently for prototypes, an empty or unresolvable Parent, or a parent whose base
    /// object is not an IHmiTagInternal. Only a real tag receives the dictionary.
    /// </summary>
    private void PrepareSave() {
        if (Prototype) {
            return;
        }

        if (Parent.IsEmpty) {
            return;
        }

        IHmiObject parent = Parent.GetHmiObject(Context);
        if (parent == null) {
            return;
        }

        IHmiTagInternal tag = parent.BaseHmiObject as IHmiTagInternal;
        if (tag == null) {
            return;
        }

        if (BlobData is HmiTagBlob.BlobDataStore) {
            ((HmiTagBlob.BlobDataStore)BlobData).Parent = this;
        }
        tag.PrepareSave(BlobData);
    }

    /// <summary>
    /// Hashtable whose mutating members call Touch(null) on the parent after the base change.
    /// </summary>
    [UtahSerializable]
    private class BlobDataStore : System.Collections.Hashtable {
        private IHmiTagBlob parent;

        public BlobDataStore(IHmiTagBlob tagBlob) {
            this.parent = tagBlob;
        }

        /// <summary>
        /// Leaves parent null, so edits notify nobody until Parent is set.
        /// </summary>
        public BlobDataStore()
            : this(null) {
        }

        public IHmiTagBlob Parent {
            get {
                return parent;
            }
            set {
                parent = value;
            }
        }

        public override void Add(object key, object value) {
            base.Add(key, value);
            if (parent != null) {
                parent.Touch(null);
            }
        }

        public override void Remove(object key) {
            base.Remove(key);
            if (parent != null) {
                parent.Touch(null);
            }
        }

        public override object this[object key] {
            get {
                return base[key];
            }
            set {
                base[key] = value;
                if (parent != null) {
                    parent.Touch(null);
                }
            }
        }
    }
}
