/*
 * Abstract base for block interface containers: subclasses supply the name, liveness, type data,
 * children part and flags, and this class derives the shared container views from them. BaseBlock
 * and Lines each read ChildrenPart once and fall back to null or LineCollection.Empty when it is
 * null. Section is chosen from the declaration's block type family, and CheckDisposed guards on
 * IsAlive.
 */
using System;
using System.Diagnostics;

using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;

namespace Siemens.Welrator.Lang.BlockInterface.Core
{
    /// <summary>
    /// Baseclass for all XmlMember implementations
    /// </summary>
    internal abstract class LineContainer : ILineContainer, IDisposable
    {
        #region Base Methods

        public abstract string Name { get; }
        public abstract bool IsAlive { get; }
        public abstract ITypeDataPrivate TypeData { get; }
        public abstract IXmlStructuralPartBase ChildrenPart { get; }
        public abstract DOLInternal.Members.MemberFlags MemberFlags { get; set; }
        public abstract bool SetFlag(DOLInternal.Members.MemberFlags flags, bool value = true);

        #endregion

        #region ILine Contained

        /// <summary>
        /// The part is read once into a local so the null test and the member access see the same
        /// value.
        /// </summary>
        public IXmlPartLine BaseBlock { get { var childrenPart = ChildrenPart; return childrenPart == null ? null : childrenPart.BaseMember; } }
        ILine ILineContainer.BaseBlock { get { return BaseBlock; } }

        #endregion

        #region IDisposable

        public virtual void Dispose()
        {
        }
        [DebuggerStepThrough]
        protected void CheckDisposed()
        {
            // Dispose does nothing here, so whether this throws depends entirely on how the
            // subclass reports IsAlive.
            if(!IsAlive)
                throw new ObjectDisposedException(GetType().FullName);
        }

        #endregion

        #region ILineContainer

        /// <summary>
        /// The cast throws InvalidCastException unless the subclass implements IDeclaration or
        /// overrides this property.
        /// </summary>
        public virtual IDeclaration Declaration { get { return (IDeclaration)this; } }
        public virtual bool IsSection { get { return false; } }
        public virtual MemberID MemberID { get { return MemberID.Root; } }
        public ILineCollection Lines { get { var childrenPart = ChildrenPart; return childrenPart == null ? LineCollection.Empty : childrenPart.LineCollection; } }
        public virtual Section Section
        {
            get
            {
                // Function maps to InOutReturn; FunctionBlock, StandardOB and SafetyOB map to
                // Temp; any other family falls through and yields the enum's zero value.
                switch(Declaration.BlockTypeFamily)
                {
                    case DOLInternal.Block.BlockTypeFamily.Function: return Section.InOutReturn;
                    case DOLInternal.Block.BlockTypeFamily.FunctionBlock:
                    case DOLInternal.Block.BlockTypeFamily.StandardOB:
                    case DOLInternal.Block.BlockTypeFamily.SafetyOB: return Section.Temp;
                }
                return 0;
            }
        }
        public virtual int StandardOffset
        {
            get { return 0; }
            // The getter always reports 0, while the setter throws unless a subclass overrides it.
            set { throw new NotSupportedException(); }
        }
        /// <summary>
        /// Returns null by default, which matches the Root MemberID reported by default above.
        /// </summary>
        public virtual ILineContainer Parent { get { return null; } }

        #endregion
    }
}
