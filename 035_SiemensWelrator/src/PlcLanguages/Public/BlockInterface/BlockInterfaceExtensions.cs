/*
 * Lazily supplies up to eight optional extension objects for one block, which is fixed at
 * construction and must not be null. Each explicit IBlockInterfaceExtensions property caches the
 * result of a matching protected virtual factory, and every base factory returns null, so a
 * derived class overrides only the factories it supports. A null result leaves the cache empty, so
 * the factory runs again on the next read. The cache fields are filled without locking.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>
    /// Derived classes turn on an extension by overriding its Create method; until then the
    /// matching interface property returns null.
    /// </summary>
    [PublicUse]
    public abstract class BlockInterfaceExtensions : IBlockInterfaceExtensions
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards; every factory that takes a core
        /// object receives this instance.
        /// </summary>
        private readonly ICoreObject m_BlockCoreObject;
        /// <summary>
        /// Lazy caches, one for each interface property, that stay null until a factory first
        /// returns a non-null object.
        /// </summary>
        private IValidationExtension m_ValidationExtension;
        private ITypeRestrictionExtension m_TypeRestrictionExtension;
        private IDatablockSyncExtension m_DatablockSyncExtension;
        private IBlockInterfaceUpdateExtension m_BlockInterfaceUpdateExtension;
        private IValueExtension m_ValueExtension;
        private IStructureChangeInterceptorExtension m_StructureInterceptorExtension;
        private IAldeDorExportInterceptor m_SmlExportInterceptor;
        private IAldeDorImportInterceptor m_SmlImportInterceptor;
        protected ICoreObject BlockCoreObject
        {
            get
            {
                return m_BlockCoreObject;
            }
        }
        /// <summary>
        /// Looks the IEC object up again on every read rather than caching it, so callers that use
        /// it repeatedly may want to keep the result.
        /// </summary>
        protected IIECPLObject BlockObject
        {
            get
            {
                return IecplUtilities.GetIECPLObject(m_BlockCoreObject);
            }
        }

        #region Construction
        /// <summary>
        /// Constructor for BlockInterfaceExtensions.
        /// </summary>
        /// <param name="block">The block core object.</param>
        protected BlockInterfaceExtensions(ICoreObject block)
        {
            // Rejecting null here lets the factories and properties use the block without their
            // own checks.
            if (null == block)
            {
                throw new ArgumentNullException("block");
            }
            m_BlockCoreObject = block;
        }
        /// <summary>
        /// Base factories return null to mean the extension is not supported; an override can
        /// return a new object, which the calling property then caches.
        /// </summary>
        protected virtual IValidationExtension CreateValidationExtension(ICoreObject blockCoreObject)
        {
            return null;
        }
        protected virtual ITypeRestrictionExtension CreateTypeRestrictionExtension(ICoreObject blockCoreObject)
        {
            return null;
        }
        protected virtual IDatablockSyncExtension CreateDatablockSyncExtension(ICoreObject blockCoreObject)
        {
            return null;
        }
        protected virtual IBlockInterfaceUpdateExtension CreateBlockInterfaceUpdateExtension(ICoreObject blockCoreObject)
        {
            return null;
        }
        protected virtual IStructureChangeInterceptorExtension CreateStructureChangeInterceptorExtension(ICoreObject blockCoreObject)
        {
            return null;
        }
        protected virtual IValueExtension CreateValueExtension(ICoreObject blockCoreObject)
        {
            return null;
        }
        /// <summary>
        /// Unlike the other factories, both interceptor factories take no core object, so an
        /// override that needs the block reads BlockCoreObject.
        /// </summary>
        protected virtual IAldeDorExportInterceptor CreateAldeDorExportInterceptor()
        {
            return null;
        }
        protected virtual IAldeDorImportInterceptor CreateAldeDorImportInterceptor()
        {
            return null;
        }
        IValidationExtension IBlockInterfaceExtensions.ValidationExtension
        {
            get
            {
                // When the factory returns null, the null is stored and the next read calls the
                // factory again; once it returns an object, later reads reuse that same instance.
                return m_ValidationExtension ?? (m_ValidationExtension = this.CreateValidationExtension(this.m_BlockCoreObject));
            }
        }
        ITypeRestrictionExtension IBlockInterfaceExtensions.TypeRestrictionExtension
        {
            get
            {
                return m_TypeRestrictionExtension ?? (m_TypeRestrictionExtension = this.CreateTypeRestrictionExtension(this.m_BlockCoreObject));
            }
        }
        IDatablockSyncExtension IBlockInterfaceExtensions.DatablockSyncExtension
        {
            get
            {
                return m_DatablockSyncExtension ?? (m_DatablockSyncExtension = this.CreateDatablockSyncExtension(this.m_BlockCoreObject));
            }
        }
        IBlockInterfaceUpdateExtension IBlockInterfaceExtensions.BlockInterfaceUpdateExtension
        {
            get
            {
                return m_BlockInterfaceUpdateExtension ?? (m_BlockInterfaceUpdateExtension = this.CreateBlockInterfaceUpdateExtension(this.m_BlockCoreObject));
            }
        }
        IAldeDorExportInterceptor IBlockInterfaceExtensions.AldeDorExportInterceptor
        {
            get
            {
                return m_SmlExportInterceptor ?? (m_SmlExportInterceptor = CreateAldeDorExportInterceptor());
            }
        }
        IAldeDorImportInterceptor IBlockInterfaceExtensions.AldeDorImportInterceptor
        {
            get
            {
                return m_SmlImportInterceptor ?? (m_SmlImportInterceptor = CreateAldeDorImportInterceptor());
            }
        }
        IStructureChangeInterceptorExtension IBlockInterfaceExtensions.StructureInterceptorExtension
        {
            get
            {
                return m_StructureInterceptorExtension ?? (m_StructureInterceptorExtension = CreateStructureChangeInterceptorExtension(this.m_BlockCoreObject));
            }
        }
        IValueExtension IBlockInterfaceExtensions.ValueExtension
        {
            get
            {
                return m_ValueExtension ?? (m_ValueExtension = CreateValueExtension(this.m_BlockCoreObject));
            }
        }
        #endregion
    }
}
