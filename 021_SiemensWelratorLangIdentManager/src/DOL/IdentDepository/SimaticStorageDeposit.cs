/*
 * Wraps a Simatic storage ident and adds the storage, access and debug-mark members on top of
 * StorageDeposit. Most members read from, or for MarkFlag and DebugMarkValues write through to,
 * the wrapped storage. GetMember, IsStringChar, DefinitionComment and ParentOperandType do not
 * consult it and return fixed values: null, false, null and TypeClass.BaseTypeE1. AbsOffset,
 * AccessObjects and AccessedArea cast the wrapped object to IWelratorStorageInternal or
 * IWelratorStoragePrivate on each call. TopType and Section are virtual so that subclasses can
 * override them.
 */
using Siemens.Automation.DomainServices; 
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.W;
using Siemens.Welrator.Lang.IdentManager.DOL.XRef;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;


namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentDepository
{
    /// <summary>
    /// don't need to seal it just because it is the same as the other deposits. it can
    /// really deserve derivation
    /// </summary>
    class SimaticStorageDeposit : StorageDeposit, ISimaticStorageExtended, IDebugMark
    {
        /// <summary>
        /// The cast yields null when the wrapped ident is not an ISimaticStorage, and every
        /// forwarding member would then throw NullReferenceException.
        /// </summary>
        ISimaticStorage MySimaticStorage
        {
            get { return this.MyIdent as ISimaticStorage;}
        }
        /// <summary>
        /// The explicit cast to IStorage is checked at run time and throws InvalidCastException if
        /// the object does not implement IStorage.
        /// </summary>
        public SimaticStorageDeposit(ISimaticStorage realIdent, IdentDepository depository)
            : base((IStorage)realIdent, depository)
        {
        }
        public string ComponentName { get{ return MySimaticStorage.ComponentName; }    }
        public IBaseAccessObject[] BaseAccessObjects { get {return MySimaticStorage.BaseAccessObjects;   } }
        public virtual TypeClass TopType { get { return MySimaticStorage.TopType; } }
        /// <summary>
        /// Callers always get null here, so any code that uses the result must handle a missing
        /// member.
        /// </summary>
        public IMember   GetMember() { return null;  }
        public uint[] IdPath { get { return MySimaticStorage.IdPath; } }
        public bool   IsSymbolicOnly { get { return MySimaticStorage.IsSymbolicOnly; } }
        public bool   IsReadOnly { get { return MySimaticStorage.IsReadOnly; } }
        public bool IsStringChar { get { return false; } }
        public bool   IsByteBool { get { return MySimaticStorage.IsByteBool; } }
        public AccessModifier AccessModifier { get { return MySimaticStorage.AccessModifier; } }
        public Accessibility Accessibility { get { return MySimaticStorage.Accessibility; } }
        public string DefinitionComment { get { return null; } }
        public HasIndex HasIndex { get { return MySimaticStorage.HasIndex; } }
        /// <summary>
        /// The result is the same constant for every wrapped storage, whatever its own operand type
        /// is.
        /// </summary>
        public TypeClass ParentOperandType { get { return TypeClass.BaseTypeE1; } }
        public virtual Section Section { get { return MySimaticStorage.Section;  } }
        /// <summary>
        /// Both accessors go to the wrapped storage, so a flag set through the deposit is visible
        /// to anyone holding that storage.
        /// </summary>
        public Marks MarkFlag
        {
            get
            {
                return MySimaticStorage.MarkFlag;
            }
            set
            {
                MySimaticStorage.MarkFlag = value;
            }
        }
        /// <summary>
        /// The array reference is passed through in both directions, with no copy made in between.
        /// </summary>
        public  IDebugMarkValue[] DebugMarkValues
        {
            get { return MySimaticStorage.DebugMarkValues; }
            set { MySimaticStorage.DebugMarkValues= value; }
        }
        public bool ContainsDereference()
        {
            return MySimaticStorage.ContainsDereference();
        }
        /// <summary>
        /// This needs the wrapped storage to also implement IWelratorStorageInternal. Otherwise the
        /// cast throws InvalidCastException on every read.
        /// </summary>
        public uint AbsOffset
        { 
            get { return ((IWelratorStorageInternal)MySimaticStorage).AbsOffset; } 
        }

        /// <summary>
        /// AccessObjects and AccessedArea both need IWelratorStoragePrivate on the wrapped object,
        /// with the same InvalidCastException if it is absent.
        /// </summary>
        public IAccessObject[] AccessObjects
        {
            get { return ((IWelratorStoragePrivate)MySimaticStorage).AccessObjects; }
        }
        public ParameterArea AccessedArea
        {
            get { return ((IWelratorStoragePrivate)MySimaticStorage).AccessedArea; }
        }
    }
}
