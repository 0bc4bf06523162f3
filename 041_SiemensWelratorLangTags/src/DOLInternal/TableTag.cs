namespace Siemens.Welrator.Lang.Tags.DOLInternal
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Address;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Compile;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Navigation;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;
    using Siemens.Welrator.Lang.Tags.LegacySupport;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    /// <summary>
    /// A tag of a tag table: the name, address, data type and comment its tag business logic holds. A tag of a table is
    /// a root tag; its table is the object it was made in.
    /// </summary>
    internal sealed class TableTag : ITag, ICoreObjectProvider
    {
        /// <summary>The service id of a tag's business logic.</summary>
        internal const string TagBusinessLogic = "Siemens.Automation.DomainServices.TagService";

        private readonly ICoreObject m_CoreObject;
        private readonly IBLTag m_BlTag;
        private readonly TagAddress m_Address;

        public TableTag(ICoreObject coreObject)
        {
            m_CoreObject = coreObject ?? throw new ArgumentNullException(nameof(coreObject));
            m_BlTag = BusinessLogic(coreObject) ?? throw new ArgumentException("The object holds no tag.", nameof(coreObject));
            m_Address = new TagAddress(m_BlTag.LogicalAddress);
            DataType = new TableTagType(m_BlTag.DataTypeName, m_Address.SizeInBits);
        }

        /// <summary>The tag business logic of a tag's (or constant's) object; null for an object that has none.</summary>
        internal static IBLTag BusinessLogic(ICoreObject coreObject)
        {
            return (coreObject as IBusinessLogicConnector)?.GetBusinessLogic(TagBusinessLogic) as IBLTag;
        }

        public ITagAddress Address => m_Address;

        public TagAddressScope AddressScope => TagAddressScope.Unknown;

        public IReadOnlyCollection<ITag> Children => new ITag[0];

        public string Comment => m_BlTag.Comment;

        public ITagType DataType { get; }

        public string TagTable => m_BlTag.TagTable?.GetName();

        public bool IsReadonly => false;

        public bool IsStructuredTag => m_BlTag.IsStructured;

        public DateTime ModifiedTime => ((ICoreAttributes)m_CoreObject.GetAttributeSet(typeof(ICoreAttributes))).ModifiedTime;

        public string Name => m_BlTag.Name;

        public ITag Parent => null;

        public ITag RootTag => this;

        public IEnumerable<TagPathElement> TagPathElements => new[] { new TagPathElement(Name) };

        public ICoreObject CoreObject => m_CoreObject;

        public IEnumerable<ICoreObject> CoreObjects => Enumerable.Repeat(m_CoreObject, 1);

        /// <summary>An address the tag's address text doesn't give is invalid, and so is a type name no type class has.</summary>
        public TagStates GetStates(TagStates statesToCheck = TagStates.All)
        {
            TagStates states = (m_Address.IsValid ? TagStates.Valid : TagStates.AddressInvalid)
                | (DataType.TypeClass == TypeClass.Undef ? TagStates.TypeInvalid : TagStates.Valid);
            return states & statesToCheck;
        }

        public ITag GetChildTag(IEnumerable<TagPathElement> path) => null;

        public ITagCompileInfo GetCompileInfo() => throw new NotSupportedException();

        public ITagRuntimeInfo GetRuntimeInfo() => throw new NotSupportedException();

        public IDictionary<CultureInfo, string> GetComments() => throw new NotSupportedException();

        public bool Equals(ITag other) => (other as TableTag)?.m_CoreObject == m_CoreObject;

        public override bool Equals(object obj) => Equals(obj as ITag);

        public override int GetHashCode() => m_CoreObject.GetHashCode();
    }
}
