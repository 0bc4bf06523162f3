using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// This abstract IdentBl-object represents tmp-data and PLC storages and is base of all operands.
    /// Storages represent single "atomic" fields within a model.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("[Storage] {Name}  refId={RefId}  state={IdentState}")]
    internal abstract class Storage : Operand, IStorage
    {
        /// <summary>
        /// Initialize the Storage.
        /// </summary>
        /// <param name="tmpStorageData">A TempStorageData with the data of tmp.</param>
        internal Storage(TempStorageData tmpStorageData)
            : base(tmpStorageData)
        {
        }

        /// <summary>
        /// runtime typed IdentData from TmpStorage-Service
        /// </summary>
        private TempStorageData Data { get { return (TempStorageData)IdentData; } }

        #region IStorage Implementation

        /// <summary>
        /// Gets the ParentSpecificStatement of the ident. For example for an input,
        /// the optimized block must decide whether to pass the actual, static or default value.
        /// If the number of parameters is smaller than the number of supplied arguments, the ParentSpecificStatement is invalid.
        /// </summary>
        /// <value>The ParentSpecificStatement of the ident.</value>
        public virtual ParentSpecificStatement ParentSpecificStatement
        {
            get
            {
                return this.Data.ParentSpecificStatement;
            }
            internal set
            {
                // Comparing first keeps repeated sets with the same value from marking the storage
                // dirty or raising a change notification.
                if (this.Data.ParentSpecificStatement != value)
                {
                    this.Data.ParentSpecificStatement = value;
                    this.DirtyAttributes.SetDirty(StorageAttributes.ParentSpecificStatement);
                    // Records the change kind so listeners can tell which attribute changed;
                    // together with the dirty flag it is raised only on a real value change.
                    this.ExtendedChangeTypes |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.ExtendedIdentChangeTypes.ParentSpecificStatement;
                }
            }
        }


        /// <summary>
        /// Reads and writes the flag straight through to the underlying TempStorageData, so the
        /// setter is public while ParentSpecificStatement's is internal.
        /// </summary>
        public virtual bool IsByteBool
        {
            get
            {
                return Data.IsByteBool;
            }
            set
            {
                // As with ParentSpecificStatement, an unchanged value leaves the dirty state and
                // the change types untouched.
                if (Data.IsByteBool != value)
                {
                    Data.IsByteBool = value;
                    DirtyAttributes.SetDirty(StorageAttributes.IsByteBool);
                    ExtendedChangeTypes |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.ExtendedIdentChangeTypes.IsByteBool;
                }
            }
        }

        #endregion

        /// <summary>
        /// Double dispatch: visitors get the Storage overload, not the general operand one.
        /// </summary>
        public override void Accept(IIdentVisitor tdv)
        {
            tdv.Visit_Storage(this);
        }
    }
}
