/*
 * Collects the attributes of a new IpiType through chained setter calls and turns them into create
 * parameters for the object framework. GetCreateParams copies the scalar values into a dictionary
 * that maps each attribute set interface to its name/value pairs, and it registers the builder
 * itself as the custom initializer. When OnInitialize later receives those parameters, it adds the
 * used-type links and the serialized comments to the new object. Scalar setters must therefore run
 * before GetCreateParams, while used types and comments are read only when OnInitialize runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.IPI.File.Model;

namespace Siemens.Welrator.Lang.IPI.File {
    #region Documentation

    /// <summary>
    /// Builder that sets the IPI specific attributes when creating an IpiType
    /// </summary>

    #endregion
    internal sealed class IpiTypeBuilder : IIpiTypeBuilder, IInitializeHook, ICoreHook {

        /// <summary>
        /// Returns the parent given to the constructor, which is never null; GetCreateParams does
        /// not put it into the create parameters.
        /// </summary>
        internal ICoreObject Parent {
            get { return m_Parent; }
        }

        /// <summary>
        /// A null parent throws ArgumentNullException; a null usedTypes is accepted and makes
        /// OnInitialize skip the link step.
        /// </summary>
        internal IpiTypeBuilder(ICoreObject parent, IEnumerable<ICoreObject> usedTypes) {
            if (parent == null) {
                throw new ArgumentNullException("parent");
            }

            m_Parent = parent;
            // Category starts as Standard, so a builder that never calls SetTypeCategory or
            // SetIsSystemType still yields a defined category; every other field keeps its
            // language default when its setter is not called.
            m_Category = Model.TypeCategoryEnum.Standard;

            if (usedTypes != null) {
                // copy to array so that enumeration will not be touched
                // if doing insertions and removals in-between
                m_UsedTypes = usedTypes.ToArray();
            }

            // Starts with an empty comment store; SetComment and SetBlockInterfaceComments fill
            // it, and OnInitialize reads it back.
            m_Comments = new IpiComments();
        }

        /// <summary>
        /// Builds a new CreateParams on each call from the field values at that moment, so a later
        /// setter call does not change the scalar entries of an initializer already returned; for
        /// example, SetNumber(5) followed by GetCreateParams and then SetNumber(6) leaves Number =
        /// 5 in that initializer.
        /// </summary>
        internal ICreateParams GetCreateParams() {
            var createParams = new CreateParams();

            var initializer =
                new PEDictionary<Type, PEDictionary<string, object>> {
                    {typeof (ICoreAttributes), new PEDictionary<string, object>
                        {       {"Name", m_Name},
                        }
                    },
                    {typeof (IIpiType), new PEDictionary<string, object>
                        {       {"Number", m_Number},
                                {"VersionId", m_VersionId},
                                {"TypeId", m_TypeId},
                                {"Category", m_Category},
                                {"InterfaceModified", m_InterfaceModifiedTimestamp},
                                {"Modified", m_ModifiedTimestamp},
                                {"Interface", new CoreXmlBlob(m_Interface)},
                                {"InterfaceId", m_InterfaceId},
                                {"IpiTypeId", m_IpiTypeId},
                                {"IsOptimizedBlock", m_IsOptimized},
                                {"BlockType", m_BlockType},
                                #pragma warning disable 612,618
                                {"CommentModified", m_CommentModified},
                                #pragma warning restore 612,618
                        }
                    },
                    {typeof (ICoreExpandoAttributes), new PEDictionary<string, object>
                        {{"ProgrammingLanguage", (int) m_Language},
                        }
                    }
            };

            // only set OriginInfo if it has been set via builder
            if (m_OriginInfoOriginatorId != Guid.Empty) {
                // The two origin entries go into the expando attribute set next to
                // ProgrammingLanguage; when the originator id equals Guid.Empty both are left out,
                // so SetOriginInfo(Guid.Empty, n) has the same effect as not calling it.
                var originInfoInitializer = initializer[typeof(ICoreExpandoAttributes)];
                originInfoInitializer.Add("ClientAPI.OriginInfo.OriginatorId", m_OriginInfoOriginatorId);
                originInfoInitializer.Add("ClientAPI.OriginInfo.DetailsId", m_OriginInfoDetailsId);
            }

            createParams.Initializer = initializer;
            // OnInitialize compares the custom initializer with itself, so without this assignment
            // the used types and comments would never be applied.
            createParams.CustomInitializer = this;

            return createParams;
        }

        #region IIpiTypeBuilder Members

        /// <summary>
        /// Each setter only stores its value and returns the same builder for chaining; no setter
        /// validates its input.
        /// </summary>
        public IIpiTypeBuilder SetName(string name) {
            m_Name = name;
            return this;
        }

        public IIpiTypeBuilder SetNumber(int number) {
            m_Number = number;
            return this;
        }

        public IIpiTypeBuilder SetVersionId(Guid versionId) {
            m_VersionId = versionId;
            return this;
        }

        public IIpiTypeBuilder SetTypeId(Guid typeId) {
            m_TypeId = typeId;
            return this;
        }

        /// <summary>
        /// Maps true to System and false to Standard, overwriting any category set earlier through
        /// SetTypeCategory; whichever call comes last wins.
        /// </summary>
        [Obsolete("Use SetTypeCategory instead.")]
        public IIpiTypeBuilder SetIsSystemType(bool isSystemType) {
            m_Category = isSystemType ? Model.TypeCategoryEnum.System : Model.TypeCategoryEnum.Standard;
            return this;
        }

        /// <summary>
        /// An undefined enum value throws ArgumentOutOfRangeException here, before any create
        /// parameters exist.
        /// </summary>
        public IIpiTypeBuilder SetTypeCategory(TypeCategoryEnum typeCategory) {
            m_Category = ToModelTypeCategory(typeCategory);
            return this;
        }

        public IIpiTypeBuilder SetInterfaceModified(DateTime timestamp) {
            m_InterfaceModifiedTimestamp = timestamp;
            return this;
        }

        public IIpiTypeBuilder SetModified(DateTime timestamp) {
            m_ModifiedTimestamp = timestamp;
            return this;
        }

        public IIpiTypeBuilder SetInterface(string xmlData) {
            m_Interface = xmlData;
            return this;
        }

        public IIpiTypeBuilder SetInterfaceId(Guid interfaceId) {
            m_InterfaceId = interfaceId;
            return this;
        }

        public IIpiTypeBuilder SetIpiTypeId(Guid ipiTypeId) {
            m_IpiTypeId = ipiTypeId;
            return this;
        }

        public IIpiTypeBuilder SetBlockType(string blockType) {
            m_BlockType = blockType;
            return this;
        }

        public IIpiTypeBuilder SetIsOptimizedBlock(bool isOptimized) {
            m_IsOptimized = isOptimized;
            return this;
        }

        public IIpiTypeBuilder SetProgrammingLanguage(ProgrammingLanguageEnum language) {
            m_Language = language;
            return this;
        }

        /// <summary>
        /// Comments go to the comment store instead of the initializer, so they still take effect
        /// when set after GetCreateParams but before initialization.
        /// </summary>
        public IIpiTypeBuilder SetComment(IDictionary<CultureInfo, string> comment) {
            m_Comments.SetBlockComment(comment);
            return this;
        }

        public IIpiTypeBuilder SetBlockInterfaceComments(
            IDictionary<string, IDictionary<CultureInfo, string>> blockInterfaceComments) {
            m_Comments.SetBlockInterfaceComments(blockInterfaceComments);
            return this;
        }

        public IIpiTypeBuilder SetOriginInfo(Guid originatorId, ulong detailsId) {
            m_OriginInfoOriginatorId = originatorId;
            m_OriginInfoDetailsId = detailsId;
            return this;
        }

        public IIpiTypeBuilder SetCommentModified(CoreArrayByte commentModified) {
            m_CommentModified = commentModified;
            return this;
        }

        #endregion

        #region IInitializeHook Members

        /// <summary>
        /// After the null checks, the hook does nothing unless the parameters carry this builder as
        /// custom initializer, so initializations built from other parameters are left untouched.
        /// </summary>
        public void OnInitialize(ICoreObject coreObject, IInitializeParams initializeParams) {
            if (coreObject == null) {
                throw new ArgumentNullException("coreObject");
            }
            if (initializeParams == null) {
                throw new ArgumentNullException("initializeParams");
            }

            if (initializeParams.CustomInitializer == this) {
                if (m_UsedTypes != null && m_UsedTypes.Length > 0) {
                    // Links every used type through the UsedTypes relation and then also stores
                    // each one as an expando link attribute keyed by its Name; a used type named
                    // "MyUdt" becomes an attribute "MyUdt" that refers to that object.
                    coreObject.AddLinks(IpiType.UsedTypes, m_UsedTypes);

                    var expandoAttributeSet = (IGenericAttributeSet)
                        coreObject.GetAttributeSet(typeof(ICoreExpandoLinkAttributes));

                    foreach (var usedType in m_UsedTypes) {
                        var ipiType = usedType.GetAttributeSet<ICoreAttributes>();
                        expandoAttributeSet.SetAttribute(ipiType.Name, usedType);
                    }
                }

                // The block comment and the interface comments are each written as expando link
                // attributes only when the store returns non-null, so a comment that was never set
                // leaves no attribute.
                var blockComment = m_Comments.GetBlockComment();
                if (blockComment != null) {
                    var expandoAttributeSet = (IGenericAttributeSet)coreObject.GetAttributeSet(typeof(ICoreExpandoLinkAttributes));
                    expandoAttributeSet.SetAttribute("SerializedComment", blockComment);
                }

                var blockInterfaceComments = m_Comments.GetBlockInterfaceComments();
                if (blockInterfaceComments != null) {
                    var expandoAttributeSet = (IGenericAttributeSet)coreObject.GetAttributeSet(typeof(ICoreExpandoLinkAttributes));
                    expandoAttributeSet.SetAttribute("SerializedInterfaceComments", blockInterfaceComments);
                }
            }
        }

        #endregion

        private readonly ICoreObject m_Parent;
        /// <summary>
        /// Snapshot of the used types taken in the constructor, or null when none were given.
        /// </summary>
        private readonly ICoreObject[] m_UsedTypes;
        private readonly IpiComments m_Comments;

        private string m_Name;
        private int m_Number;
        private Guid m_VersionId;
        private Guid m_TypeId;
        private Model.TypeCategoryEnum m_Category;
        private DateTime m_InterfaceModifiedTimestamp;
        private DateTime m_ModifiedTimestamp;
        private string m_Interface;
        private Guid m_InterfaceId;
        private Guid m_IpiTypeId;
        private string m_BlockType;
        private bool m_IsOptimized;
        private ProgrammingLanguageEnum m_Language;
        #pragma warning disable 612,618
        private CoreArrayByte m_CommentModified;
        #pragma warning restore 612,618
        private Guid m_OriginInfoOriginatorId;
        private ulong m_OriginInfoDetailsId;

        /// <summary>
        /// Maps each public category value to the model value of the same name; any other value
        /// falls to the default branch and throws.
        /// </summary>
        private static Model.TypeCategoryEnum ToModelTypeCategory(TypeCategoryEnum typeCategory) {
            switch (typeCategory) {
                case TypeCategoryEnum.None:
                    return Model.TypeCategoryEnum.None;
                case TypeCategoryEnum.Standard:
                    return Model.TypeCategoryEnum.Standard;
                case TypeCategoryEnum.System:
                    return Model.TypeCategoryEnum.System;
                case TypeCategoryEnum.Custom:
                    return Model.TypeCategoryEnum.Custom;

                default:
                    throw new ArgumentOutOfRangeException("typeCategory");
            }
        }
    }
}
