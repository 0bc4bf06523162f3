/*
 * Resolves every DLC in a working context that matches a given type, querying the DLC manager
 * again on each resolve instead of caching.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.Interface.ServiceContainer.Storages
{
    internal class MultipleDlcStorage : StorageBase, IMultipleDlcStorage
    {
        public MultipleDlcStorage(IWorkingContext workingContext, Type dlcType)
        {
            if (dlcType == null)
            {
                throw new ArgumentNullException(nameof(dlcType));
            }

            m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
            m_DlcType = dlcType;
        }

        #region HelperMethods
        /// <inheritdoc cref="StorageBase.GetResolvedObjectInternal"/>
        protected override object GetResolvedObjectInternal()
        {
            CheckForDisposed();

            // The filter lists both the full and the short type name; Distinct drops repeated
            // entries by default equality, and because it is deferred it does so only while the
            // caller enumerates.
            return m_WorkingContext.DlcManager
                .Load(new DlcLoadFilter
                {
                    InterfaceIds = new System.Collections.Generic.List<string>{
                        m_DlcType.FullName
                        ,m_DlcType.Name
                    }
                }).Distinct();
        }

        protected override IStorage CloneStorageInternal(IServiceContainer serviceContainer,
            IStorageFactory storageFactory)
        {
            return storageFactory.CreateMultipleDlcStorage(serviceContainer.WorkingContext, m_DlcType);
        }

        /// <summary>
        /// Nothing to release: the working context is not owned and no result is kept.
        /// </summary>
        protected override void OnDispose()
        {
        }

        #endregion HelperMethods

        private readonly IWorkingContext m_WorkingContext;
        private readonly Type m_DlcType;
    }
}
