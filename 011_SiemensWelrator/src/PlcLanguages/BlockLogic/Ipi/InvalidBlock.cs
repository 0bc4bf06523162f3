/*
 * Answers the IBlockAccess and ICoreObjectAccess members for an object that Block.Factory rejects
 * (null, reference or deleted) without reading any attribute set. Only the type info, context and
 * type check look at the wrapped object, each guarding against null. Every other member returns a
 * fixed empty value: false, -1, an empty string, Guid.Empty, an unknown class, the None category
 * or an empty collection. MfbUdt.IsConsistent recognises it with an is check.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Ipi
{
    /// <summary>
    /// I maintain no dependencies to attributes and always fail to accessing attributes;
    /// </summary>
    internal sealed partial class InvalidBlock : IBlockAccess, ICoreObjectAccess
    {
        /// <summary>
        /// May be null, a reference object or a deleted one, as passed in by Block.Factory.
        /// </summary>
        private readonly ICoreObject m_CoreObject;

        public InvalidBlock(ICoreObject coreObject)
        {
            m_CoreObject = coreObject;
        }

        public ICoreObject CoreObject
        {
            get { return m_CoreObject; }
        }

        public IObjectTypeInfo ObjectTypeInfo
        {
            get
            {
                if (m_CoreObject == null)
                    return null;

                return m_CoreObject.GetObjectType();
            }
        }

        public ICoreContext CoreContext
        {
            get
            {
                if (m_CoreObject == null)
                    return null;

                return m_CoreObject.Context;
            }
        }

        /// <summary>
        /// No attribute sets are ever loaded, so every request returns default, which is null for
        /// interface types.
        /// </summary>
        public T As<T>()
        {
            return default(T);
        }

        public bool IsType(TypeId typeId)
        {
            // The null guard comes first because Factory.Create wraps a null object too.
            if (m_CoreObject == null || ObjectTypeInfo == null)
                return false;

            return ObjectTypeInfo.Id == typeId;
        }
        /// <summary>
        /// Links are never followed, even when the wrapped object exists.
        /// </summary>
        public ICoreObject GetLinkedObject(RelationId relationId)
        {
            return null;
        }

        public IList<ICoreObject> GetLinkObjectsOfType(RelationId relation, IObjectTypeInfo typeInfo)
        {
            return new List<ICoreObject>(0);
        }

        /// <summary>
        /// Always empty; a new list is created on each call.
        /// </summary>
        public IList<MfbUdt> GetMfbUdtIdents()
        {
            return new List<MfbUdt>(0);
        }

        public BlockClass BlockClass
        { get { return BlockClass.Unknown; } }

        public string BlockTypeString
        { get { return string.Empty; } }
        public bool IsOptimizedBlock
        { get { return false; } }

        public string GetInterfaceXml()
        {
            return string.Empty;
        }

        /// <summary>
        /// Always false, whatever state the wrapped object is in.
        /// </summary>
        public bool GetIsUpToDate()
        {
            return false;
        }

        public IList<IBlockAccess> GetUsedTypes()
        {
            return new List<IBlockAccess>(0);
        }

        public bool GetIsSystemType()
        {
            return false;
        }

        /// <summary>
        /// Same -1 that Block returns for a block without a number.
        /// </summary>
        public int GetNumber()
        {
            return -1;
        }

        public TypeCategoryEnum GetTypeCategory()
        {
            return TypeCategoryEnum.None;
        }

        public Guid GetTypeId()
        {
            return Guid.Empty;
        }

        public Guid GetVersionId()
        {
            return Guid.Empty;
        }

        /// <summary>
        /// An invalid block has no comments, like it has no used types.
        /// </summary>
        public IDictionary<System.Globalization.CultureInfo, string> GetBlockComment()
        {
            // Empty rather than null, unlike Block.GetBlockComment when the source has no comment.
            return new Dictionary<System.Globalization.CultureInfo, string>(0);
        }

        public IDictionary<string, IDictionary<System.Globalization.CultureInfo, string>> GetBlockInterfaceComments()
        {
            return new Dictionary<string, IDictionary<System.Globalization.CultureInfo, string>>(0);
        }
    }
}
