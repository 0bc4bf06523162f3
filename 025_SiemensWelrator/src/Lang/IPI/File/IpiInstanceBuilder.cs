/*
 * Gathers the data for a new IPI instance object through chained setters and turns it into create
 * parameters for the object framework. GetCreateParams puts the simple values into initializer
 * dictionaries, one per attribute-set interface, and registers the builder itself as the custom
 * initializer. When OnInitialize is later called with the new object and these params, the builder
 * links the object to the instantiated type and stores the serialized comments. Setter calls after
 * GetCreateParams don't change dictionaries already built, but comment setters still count until
 * OnInitialize runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics.Attributes;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.DomainServices.IPI.File;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.IPI.File.Model;

namespace Siemens.Welrator.Lang.IPI.File {
    internal sealed class IpiInstanceBuilder : IIpiInstanceBuilder, IInitializeHook {
        private readonly ICoreObject m_Parent;
        /// <summary>
        /// Target of the InstancesReverse link added in OnInitialize.
        /// </summary>
        private readonly ICoreObject m_InstanciatedType;
        /// <summary>
        /// Filled by the comment setters and read only when OnInitialize serializes it.
        /// </summary>
        private readonly IpiComments m_Comments;
        internal ICoreObject Parent {
            get {
                return m_Parent;
            }
        }

        #region construction

        internal IpiInstanceBuilder(ICoreObject parent, ICoreObject instanciatedType) {
            m_Parent = parent;
            m_InstanciatedType = instanciatedType;
            m_Comments = new IpiComments();
        }

        internal ICreateParams GetCreateParams() {
            CreateParams result = new CreateParams();

            // Keys are attribute-set interfaces. Each inner dictionary maps attribute names to the
            // values to initialize on that set.
            PEDictionary<Type, PEDictionary<string, object>>
                initializerParams = new PEDictionary<Type, PEDictionary<string, object>>();

            PEDictionary<string, object> iPICoreAttributesParams = new PEDictionary<string, object>
                                                                       {
                                                                           {
                                                                               "Name",
                                                                               m_Name
                                                                               }
                                                                       };

            // Values are read at this point, so m_Number, for example, is boxed now and a later
            // SetNumber doesn't reach these params.
            PEDictionary<string, object> iPIInstanceParams = new PEDictionary<string, object> {
                {"Number", m_Number},
                {"RId", m_Rid},
                {"InstanceType", m_InstanceType},
                {"IpiInstanceId", m_IpiInstanceId},
            };


            // The same m_Number also serves as the DBNumber of the tag address.
            PEDictionary<string, object> iPITagAddressParams = new PEDictionary<string, object> {
                {"DBNumber", m_Number},
                {"OperandRange", 6}
            };

            // A null or empty block type is stored as "None".
            string blockType = string.IsNullOrEmpty(m_BlockType) ? "None" : m_BlockType;
            PEDictionary<string, object> expandoParams = new PEDictionary<string, object> {
                {"BlockType", blockType},
                {"IsOptimized", m_IsOptimized }
            };
            // Origin info is written only for a non-empty originator id, under the same keys
            // OriginInfoAccess reads. Without it, that class reports the object as user generated.
            if (m_OriginInfoOriginatorId != Guid.Empty) {
                expandoParams.Add("ClientAPI.OriginInfo.OriginatorId", m_OriginInfoOriginatorId);
                expandoParams.Add("ClientAPI.OriginInfo.DetailsId", m_OriginInfoDetailsId);
            }

            initializerParams.Add(typeof(ICoreAttributes), iPICoreAttributesParams);
            initializerParams.Add(typeof(IIpiInstance), iPIInstanceParams);
            initializerParams.Add(typeof(IIPITagAddress), iPITagAddressParams);
            initializerParams.Add(typeof(ICoreExpandoAttributes), expandoParams);

            result.Initializer = initializerParams;
            // Registering this builder ties these params to OnInitialize, which checks for exactly
            // this instance.
            result.CustomInitializer = this;

            return result;
        }

        #endregion

        #region IIpiInstanceBuilder members
        /// <summary>
        /// Each setter only stores its value and returns this builder, so calls can be chained in
        /// any order before GetCreateParams.
        /// </summary>
        public IIpiInstanceBuilder SetName(string name) {
            m_Name = name;
            return this;
        }

        public IIpiInstanceBuilder SetNumber(int number) {
            m_Number = number;
            return this;
        }

        public IIpiInstanceBuilder SetRId(uint rid) {
            m_Rid = rid;
            return this;
        }
        public IIpiInstanceBuilder SetInstanceType(string instanceType) {
            m_InstanceType = instanceType;
            return this;
        }
        public IIpiInstanceBuilder SetIpiInstanceId(Guid ipiInstanceId) {
            m_IpiInstanceId = ipiInstanceId;
            return this;
        }

        public IIpiInstanceBuilder SetIsOptimized(Boolean isOptimized) {
            m_IsOptimized = isOptimized;
            return this;
        }

        public IIpiInstanceBuilder SetBlockType(String blockType) {
            m_BlockType = blockType;
            return this;
        }

        /// <summary>
        /// Forwarded to IpiComments, which drops empty texts.
        /// </summary>
        public IIpiInstanceBuilder SetComment(IDictionary<System.Globalization.CultureInfo, string> comment) {
            m_Comments.SetBlockComment(comment);
            return this;
        }

        public IIpiInstanceBuilder SetBlockInterfaceComments(IDictionary<string, IDictionary<System.Globalization.CultureInfo, string>> comments) {
            m_Comments.SetBlockInterfaceComments(comments);
            return this;
        }

        public IIpiInstanceBuilder SetOriginInfo(Guid originatorId, UInt64 detailsId) {
            m_OriginInfoOriginatorId = originatorId;
            m_OriginInfoDetailsId = detailsId;
            return this;
        }

        #endregion

        #region IInitializeHook

        public void OnInitialize(ICoreObject coreObject, IInitializeParams initializeParams) {
            if (initializeParams == null) {
                throw new ArgumentNullException("initializeParams");
            }

            // Params built by another builder, or with no custom initializer, are ignored, so the
            // hook acts only on objects created from this builder's params.
            if (!ReferenceEquals(initializeParams.CustomInitializer, this)) {
                return;
            }

            // coreObject is checked only after the params test, so a null object passed with
            // foreign params returns quietly.
            if (coreObject == null) {
                throw new ArgumentNullException("coreObject");
            }

            coreObject.AddLink(IpiInstance.InstancesReverse, m_InstanciatedType);

            // A null blob means no block comment was collected, and the attribute is then left
            // unset.
            CoreXmlBlob serializedComment = m_Comments.GetBlockComment();
            if (serializedComment != null) {
                ((IGenericAttributeSet)coreObject.GetAttributeSet(typeof(ICoreExpandoLinkAttributes)))
                    .SetAttribute("SerializedComment", serializedComment);
            }

            CoreXmlBlob serializedBlockInterfaceComments = m_Comments.GetBlockInterfaceComments();
            if (serializedBlockInterfaceComments != null) {
                ((IGenericAttributeSet)coreObject.GetAttributeSet(typeof(ICoreExpandoLinkAttributes)))
                    .SetAttribute("SerializedInterfaceComments",
                                  serializedBlockInterfaceComments);
            }
        }
        #endregion

        private string m_Name;
        private int m_Number;
        private UInt32 m_Rid;
        private String m_InstanceType;
        private Guid m_IpiInstanceId;
        private Boolean m_IsOptimized;
        private String m_BlockType;
        /// <summary>
        /// Guid.Empty, the default, means no origin info was set.
        /// </summary>
        private Guid m_OriginInfoOriginatorId;
        private UInt64 m_OriginInfoDetailsId;
    }
}
