/*
 * Attaches to one core object and hands out two services through IServiceProvider: a memory-layout
 * signature service and a signature reset service. The constructor builds the signature service
 * over an inner provider, which answers ICoreObject requests itself, forwards other requests to
 * the core object, and only then supplies the IEC PL object's time stamps. The reset service does
 * real work only when the utility reports that the core object is in a plus target. Otherwise a
 * shared no-op instance is returned. Any other requested service type yields null.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Core.BL
{
    public sealed class BlockMemoryLayoutBL : IBusinessLogicObject, IServiceProvider
    {
        private readonly ICoreObject m_CoreObject;
        private readonly int         m_ServiceCookie;

        private readonly IMemoryLayoutSignature      m_MemoryLayoutSignatureService;
        /// <summary>
        /// One no-op instance shared by every BL whose core object is not in a plus target, so none
        /// of them allocates its own.
        /// </summary>
        private static readonly IMemoryLayoutSignatureReset s_MemoryLayoutSignatureReset = new EmptyMemoryLayoutSignatureResetService();
        private readonly IMemoryLayoutSignatureReset m_MemoryLayoutSignatureResetService;

        public BlockMemoryLayoutBL(ICoreObject coreObject, int serviceCookie)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof (coreObject));
            }
            m_CoreObject    = coreObject;
            m_ServiceCookie = serviceCookie;
            
			var memoryLayoutSignatureServiceUtil = MemoryLayoutSignatureServiceUtil.Instance;

            m_MemoryLayoutSignatureService = new MemoryLayoutSignatureService(
                m_CoreObject, 
                new InnerServiceProvider(m_CoreObject), 
                IsSignatureEnabledMode,
                new MemoryLayoutSignatureStrategySelector(memoryLayoutSignatureServiceUtil));
            
            if (memoryLayoutSignatureServiceUtil.IsCoreObjectInPlusTarget(m_CoreObject))
                 m_MemoryLayoutSignatureResetService = new MemoryLayoutSignatureResetService(m_CoreObject);
            else m_MemoryLayoutSignatureResetService = s_MemoryLayoutSignatureReset;
        }

        /// <summary>
        /// Predicate handed to the strategies: signatures are computed only when the mode is
        /// neither Nonvolatile nor Unknown, so Standard or Derived returns true.
        /// </summary>
        private static bool IsSignatureEnabledMode(MemoryLayoutSignatureMode mode) => mode != MemoryLayoutSignatureMode.Nonvolatile
                                                                                   && mode != MemoryLayoutSignatureMode.Unknown;

        ICoreObject IBusinessLogicObject.CoreObject
        {
            get => m_CoreObject;
            // The core object is fixed at construction, so this setter always throws.
            set => throw new InvalidOperationException("Setting the working core-object is not permitted!");
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof (IMemoryLayoutSignature))
            {
                return m_MemoryLayoutSignatureService;
            }
            if (serviceType == typeof (IMemoryLayoutSignatureReset))
            {
                return m_MemoryLayoutSignatureResetService;
            }
            return null;
        }

        private sealed class InnerServiceProvider : IServiceProvider
        {
            private readonly ICoreObject m_CoreObject;

            public InnerServiceProvider(ICoreObject coreObject)
            {
                m_CoreObject = coreObject;
            }

            object IServiceProvider.GetService(Type serviceType)
            {
                if (serviceType == typeof (ICoreObject))
                {
                    return m_CoreObject;
                }
                // The core object's own services take precedence, so the time stamps below are
                // used only when the core object returns null for IIECPLTimeStamps.
                var service = ((IServiceProvider)m_CoreObject).GetService(serviceType);
                if (service  != null)
                {
                    return service;
                }
                if (serviceType == typeof (IIECPLTimeStamps))
                {
                    // Yields null when the core object has no IEC PL object.
                    return m_CoreObject.GetIECPLObject()?.TimeStamps;
                }
                return null;
            }
        }

        /// <summary>
        /// Its ActivateSignatureUsage does nothing, so activation on objects outside a plus target
        /// leaves their signature mode as it is.
        /// </summary>
        internal class EmptyMemoryLayoutSignatureResetService : IMemoryLayoutSignatureReset
        {
            void IMemoryLayoutSignatureReset.ActivateSignatureUsage()
            {
            }
        }
    }
}
