using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform;
using Siemens.Welrator.Lang.IdentManager.DOL.W;
using Siemens.Welrator.Lang.IdentManager.DOL.XRef;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentDepository
{
    /// <summary>
    /// don't need to seal it just because it is the same as the other deposits. it can
    /// really deserve derivation
    /// </summary>
    class StorageDeposit : OperandDeposit, IStorage
    {

        /// <summary>
        /// Yields null when the held ident is not an IStorage, which makes ParentSpecificStatement
        /// throw NullReferenceException.
        /// </summary>
        IStorage MyStorage
        {
            get {return this.MyIdent as IStorage;}
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException at construction if the storage is not also
        /// an IOperand.
        /// </summary>
        public StorageDeposit(IStorage realIdent, IdentDepository depository)
            : base((IOperand)realIdent, depository)
        {
        }
        public ParentSpecificStatement ParentSpecificStatement
        {
            get { return MyStorage.ParentSpecificStatement; }
        }
     }
}
