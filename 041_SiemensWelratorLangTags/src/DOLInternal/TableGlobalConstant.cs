/*
 * Wraps a core object that holds tag business logic as a global constant. Name, comment, table and
 * the system flag are read from that logic on each access, while the data type is built once in
 * the constructor. Equality and hashing go by the wrapped core object, so two wrappers of one
 * object compare equal.
 */
namespace Siemens.Welrator.Lang.Tags.DOLInternal
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;
    using Siemens.Welrator.Lang.Tags.LegacySupport;

    /// <summary>
    /// A global constant of a tag table: the name, data type and comment its tag business logic holds (a constant has no
    /// address, so its type has no width from one).
    /// </summary>
    internal sealed class TableGlobalConstant : IGlobalConstant, ICoreObjectProvider
    {
        private readonly ICoreObject m_CoreObject;
        private readonly IBLTag m_BlTag;

        public TableGlobalConstant(ICoreObject coreObject)
        {
            m_CoreObject = coreObject ?? throw new ArgumentNullException(nameof(coreObject));
            // The constructor makes the same business-logic test as TableTag.BusinessLogic and
            // throws when it fails, so m_BlTag is never null afterwards.
            m_BlTag = TableTag.BusinessLogic(coreObject) ?? throw new ArgumentException("The object holds no constant.", nameof(coreObject));
            // A width of 0 is used because a constant has no address to give one.
            DataType = new TableTagType(m_BlTag.DataTypeName, 0);
        }

        public string Comment => m_BlTag.Comment;

        public ITagType DataType { get; }

        public string TagTable => m_BlTag.TagTable?.GetName();

        public bool IsReadonly => false;

        public bool IsSystemDefined => m_BlTag.IsSystemDefined;

        public DateTime ModifiedTime => ((ICoreAttributes)m_CoreObject.GetAttributeSet(typeof(ICoreAttributes))).ModifiedTime;

        public string Name => m_BlTag.Name;

        /// <summary>
        /// TypeInvalid only when TableTagType matched the type name to no TypeClass member and fell
        /// back to Undef; otherwise Valid.
        /// </summary>
        public GlobalConstantStates State => DataType.TypeClass == Types.DOLExternal.TypeSystem.TypeClass.Undef ? GlobalConstantStates.TypeInvalid : GlobalConstantStates.Valid;

        public IConstantValue Value => throw new NotSupportedException();

        public ICoreObject CoreObject => m_CoreObject;

        public IEnumerable<ICoreObject> CoreObjects => Enumerable.Repeat(m_CoreObject, 1);

        public IGlobalConstantCompileInfo GetCompileInfo() => throw new NotSupportedException();

        /// <summary>
        /// Only another TableGlobalConstant on the very same core object is equal. Null or any
        /// other IGlobalConstant gives a null left side, and m_CoreObject is never null, so the
        /// result is false.
        /// </summary>
        public bool Equals(IGlobalConstant other) => (other as TableGlobalConstant)?.m_CoreObject == m_CoreObject;

        public override bool Equals(object obj) => Equals(obj as IGlobalConstant);

        /// <summary>
        /// Hashes the same core object that Equals compares, keeping the two consistent.
        /// </summary>
        public override int GetHashCode() => m_CoreObject.GetHashCode();
    }
}
