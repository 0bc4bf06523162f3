/*
 * Answers name-uniqueness questions for blocks through the object framework name service. It can
 * propose a unique name (optionally reserving it), release a reserved name, or test whether a name
 * is unique. Each call maps the ExtendedBlockType to an object type info and pairs it with the
 * core Name attribute info. Both come from a BlockMetaAccess that is built on first use from the
 * CorePersistence DLC's meta info and then cached. The constructor only checks its arguments, so
 * missing persistence or metadata shows up as an InvalidOperationException on the first call.
 */
using System;
using Siemens.Welrator.PlcLanguages.Blocks.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.NameService;
using INameService = Siemens.Automation.ObjectFrame.NameService.INameService;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Automation.Base.Utilities;
using IWorkingContext = Siemens.Automation.Basics.IWorkingContext;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using DataBlockTechnology = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology;



namespace Siemens.Welrator.Lang.Blocks.DOL
{
    public class BlockUniquenessService : ILegacyBlockUniquenessService
    {
        private readonly IWorkingContext m_WorkingContext;
        private readonly Siemens.Automation.ObjectFrame.NameService.INameService m_NameService;
        /// <summary>
        /// Stays null until MetaAccess is first read. After that it holds the fully initialised
        /// metadata for the rest of the service's life.
        /// </summary>
        private BlockMetaAccess m_BlockMetaAccess;

        public BlockUniquenessService(IWorkingContext workingContext, Siemens.Automation.ObjectFrame.NameService.INameService nameService)
        {
            m_WorkingContext = workingContext ?? throw new ArgumentNullException("workingContext");
            m_NameService = nameService ?? throw new ArgumentNullException("nameService");
        }

        private BlockMetaAccess MetaAccess
        {
            get
            {
                if (m_BlockMetaAccess == null)
                {
                    // Loads the persistence DLC by name through the working-context facade. A null
                    // result means the metadata cannot be reached, and the getter throws instead
                    // of caching anything.
                    ICorePersistence corePersistence = ((IWorkingContextDlcFacade)WorkingContextExtensionFacade.Instance).TryLoadDlc<ICorePersistence>(m_WorkingContext, "Siemens.Automation.ObjectFrame.CorePersistence");
                    if (corePersistence == null)
                    {
                        throw new InvalidOperationException("Could not retrieve Persistence from workingContext");
                    }

                    m_BlockMetaAccess = new BlockMetaAccess(corePersistence.Meta);
                }

                return m_BlockMetaAccess;
            }
        }

        /// <summary>
        /// Asks the name service for a value that is unique in the scope for the block's object
        /// type, starting from fullyQualifiedName. The returned value may differ from the input.
        /// When the result is Valid and reserveName is false, the value is released right away, so
        /// the caller gets a suggestion that is not held. With reserveName true, the caller must
        /// later give it back through ReleaseUniqueName. A non-Valid result is not released, but
        /// its value is still returned. A value that is not a string comes back as null.
        /// </summary>
        public string GetUniqueName(ICoreObject scope, string fullyQualifiedName, ExtendedBlockType blockType, bool includeTextualReferences = false, bool reserveName = false)
        {
            if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }

            if (fullyQualifiedName == null)
            {
                throw new ArgumentNullException("fullyQualifiedName");
            }

            IAttributeInfo attributeInfo = MetaAccess.CoreObjectNameAttributeInfo;
            IObjectTypeInfo objectTypeInfo = RetrieveObjectTypeInfo(blockType);

            // includeTextualReferences decides whether the name service also takes textual
            // references into account as occupying names.
            TRefBehaviour refBehaviour = includeTextualReferences ? TRefBehaviour.IncludingTextualReferences : TRefBehaviour.IgnoringTextualReferences;

            NameServiceResult serviceResult = m_NameService.GetUniqueValue(scope.Context, scope, objectTypeInfo, attributeInfo, fullyQualifiedName, null, null, refBehaviour);

            if (serviceResult.Return == ReturnCode.Valid && !reserveName)
            {
                m_NameService.ReleaseValue(scope.Context, scope, objectTypeInfo, attributeInfo, serviceResult.Value, null, null);
            }

            return serviceResult.Value as string;
        }

        /// <summary>
        /// Counterpart to GetUniqueName called with reserveName true. It releases exactly the name
        /// given, for the same object type mapping, so the caller should pass the value that was
        /// returned when the name was reserved.
        /// </summary>
        public void ReleaseUniqueName(ICoreObject scope, string fullyQualifiedName, ExtendedBlockType blockType)
        {
            if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }

            if (fullyQualifiedName == null)
            {
                throw new ArgumentNullException("fullyQualifiedName");
            }

            IObjectTypeInfo objectTypeInfo = RetrieveObjectTypeInfo(blockType);
            m_NameService.ReleaseValue(scope.Context, scope, objectTypeInfo, MetaAccess.CoreObjectNameAttributeInfo, fullyQualifiedName, null, null);
        }

        /// <summary>
        /// Any name-service result other than Invalid counts as unique. The scope, type mapping,
        /// Name attribute and textual-reference choice match those used by GetUniqueName.
        /// </summary>
        public bool IsNameUnique(ICoreObject scope, string fullyQualifiedName, ExtendedBlockType blockType, bool includeTextualReferences = false)
        {
            if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }

            if (fullyQualifiedName == null)
            {
                throw new ArgumentNullException("fullyQualifiedName");
            }

            IObjectTypeInfo objectTypeInfo = RetrieveObjectTypeInfo(blockType);
            TRefBehaviour refBehaviour = includeTextualReferences ? TRefBehaviour.IncludingTextualReferences : TRefBehaviour.IgnoringTextualReferences;

            NameServiceResult serviceResult = m_NameService.IsUniqueValue(scope.Context, scope, objectTypeInfo, MetaAccess.CoreObjectNameAttributeInfo, fullyQualifiedName, false, null, null, refBehaviour);

            return serviceResult.Return != ReturnCode.Invalid;
        }

        /// <summary>
        /// Chooses the metadata type that the name service checks names against. A data block whose
        /// technology is Technological or ExtendedObject maps to the technological data block type;
        /// any other data block maps to the plain data block type. The code-like block classes
        /// share the code block type, and so does any block class not listed here, through the
        /// default branch.
        /// </summary>
        private IObjectTypeInfo RetrieveObjectTypeInfo(ExtendedBlockType blockType)
        {
            IObjectTypeInfo objectTypeInfo;
            switch (blockType.BlockType)
            {
                case BlockClass.UserDataType:
                    objectTypeInfo = MetaAccess.UserDataTypeInfo;
                    break;
                case BlockClass.Data:
                    if (blockType.DataBlockTechnology == DataBlockTechnology.Technological
                        || blockType.DataBlockTechnology == DataBlockTechnology.ExtendedObject)
                    {
                        objectTypeInfo = MetaAccess.TechnologicalDataBlockTypeInfo;
                    }
                    else
                    {
                        objectTypeInfo = MetaAccess.DataBlockTypeInfo;
                    }
                    break;
                case BlockClass.Function:
                case BlockClass.Interrupt:
                case BlockClass.OperatorPackage:
                case BlockClass.Organization:
                case BlockClass.Procedure:
                    objectTypeInfo = MetaAccess.CodeBlockTypeInfo;
                    break;
                case BlockClass.FunctionBlockTemplate:
                    objectTypeInfo = MetaAccess.FunctionBlockTemplateTypeInfo;
                    break;
                case BlockClass.SystemDataType:
                    objectTypeInfo = MetaAccess.SystemDataTypeInfo;
                    break;
                case BlockClass.Class:
                    objectTypeInfo = MetaAccess.ClassBlockTypeInfo;
                    break;
                case BlockClass.Method:
                    objectTypeInfo = MetaAccess.MethodBlockTypeInfo;
                    break;
                default:
                    objectTypeInfo = MetaAccess.CodeBlockTypeInfo;
                    break;
            }

            return objectTypeInfo;
        }

        /// <summary>
        /// Resolves the Name attribute and every block type info once, in the constructor. Any
        /// missing piece throws, so an instance that exists has all its properties set.
        /// </summary>
        private class BlockMetaAccess
        {
            private readonly IMetaInfo m_Meta;

            internal IAttributeInfo CoreObjectNameAttributeInfo
            {
                get;
                private set;
            }

            internal IObjectTypeInfo UserDataTypeInfo
            {
                get;
                private set;
            }

            internal IObjectTypeInfo TechnologicalDataBlockTypeInfo
            {
                get;
                private set;
            }

            internal IObjectTypeInfo DataBlockTypeInfo
            {
                get;
                private set;
            }

            internal IObjectTypeInfo CodeBlockTypeInfo
            {
                get;
                private set;
            }

            internal IObjectTypeInfo FunctionBlockTemplateTypeInfo
            {
                get;
                private set;
            }

            internal IObjectTypeInfo SystemDataTypeInfo
            {
                get;
                private set;
            }

            internal IObjectTypeInfo ClassBlockTypeInfo
            {
                get;
                private set;
            }

            internal IObjectTypeInfo MethodBlockTypeInfo
            {
                get;
                private set;
            }

            internal BlockMetaAccess(IMetaInfo meta)
            {
                m_Meta = meta ?? throw new ArgumentNullException("meta");
                Init();
            }

            /// <summary>
            /// The Name attribute is resolved first and throws its own specific messages. The type
            /// infos are resolved after it and report failure with a single generic message.
            /// </summary>
            private void Init()
            {
                InitCoreObjectNameAttributeInfo();
                if (!InitTypeInfos())
                {
                    throw new InvalidOperationException("Could not Init block TypeInfo Objects from Meta");
                }
            }

            /// <summary>
            /// Walks from the base CoreObject type to the ICoreAttributes attribute set, which is
            /// keyed by that interface's full name, and then to its "Name" attribute. Every block
            /// type checks uniqueness against this one attribute.
            /// </summary>
            private void InitCoreObjectNameAttributeInfo()
            {
                IObjectTypeInfo objectTypeInfo = m_Meta.GetObjectType(CoreObject.TypeId);
                if (objectTypeInfo == null)
                {
                    throw new InvalidOperationException("Could not get CoreObject Name AttributeInfo from Meta");
                }

                IAttributeSetInfo attributeSetInfo = objectTypeInfo.AttributeSets[typeof(ICoreAttributes).FullName];
                if (attributeSetInfo == null)
                {
                    throw new InvalidOperationException("Could not get ICoreAttributes AttributeSet from Meta");
                }

                CoreObjectNameAttributeInfo = attributeSetInfo.Attributes["Name"];
                if (CoreObjectNameAttributeInfo == null)
                {
                    throw new InvalidOperationException("Could not get AttributeInfo for Name");
                }

            }

            /// <summary>
            /// Stops at the first type id that the meta info does not know and returns false. The
            /// constructor then throws, so a partly filled instance is never handed out.
            /// </summary>
            private bool InitTypeInfos()
            {
                UserDataTypeInfo = m_Meta.GetObjectType(UserTypeData.TypeId);
                if (UserDataTypeInfo == null)
                {
                    return false;
                }

                TechnologicalDataBlockTypeInfo = m_Meta.GetObjectType(TechnologicalDataBlockData.TypeId);
                if (TechnologicalDataBlockTypeInfo == null)
                {
                    return false;
                }

                FunctionBlockTemplateTypeInfo = m_Meta.GetObjectType(FunctionBlockTemplateData.TypeId);
                if (FunctionBlockTemplateTypeInfo == null)
                {
                    return false;
                }

                CodeBlockTypeInfo = m_Meta.GetObjectType(CodeBlockData.TypeId);
                if (CodeBlockTypeInfo == null)
                {
                    return false;
                }

                DataBlockTypeInfo = m_Meta.GetObjectType(DataBlockData.TypeId);
                if (DataBlockTypeInfo == null)
                {
                    return false;
                }

                SystemDataTypeInfo = m_Meta.GetObjectType(SystemDatatypeData.TypeId);
                if (SystemDataTypeInfo == null)
                {
                    return false;
                }

                ClassBlockTypeInfo = m_Meta.GetObjectType(ClassData.TypeId);
                if (ClassBlockTypeInfo == null)
                {
                    return false;
                }

                MethodBlockTypeInfo = m_Meta.GetObjectType(MethodData.TypeId);
                if (MethodBlockTypeInfo == null)
                {
                    return false;
                }

                return true;
            }
        }
    }
}
