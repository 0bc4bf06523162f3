/*
 * Links a block instance core object to its by-copy library instance to report whether it is
 * connected to a type library, whether it is in edit mode, its version and type name, and to
 * discard pending edits. Members that need a connection check IsConnected, or IsConnected and
 * IsInEditMode, and throw InvalidOperationException when it is false, so callers should query
 * these first.
 */
using System;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical
{
    internal class TypeLibraryConnection : ITypeLibraryConnection
    {
        private readonly ICoreObject m_InstanceCoreObject;
        private readonly IByCopyInstanceObject m_BlockCopyInstanceObject;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public TypeLibraryConnection(ICoreObject instanceCoreObject, IFObject instanceFObject, IFailsafeObjectFactory failsafeObjectFactory)
        {
            if (instanceCoreObject == null)
            {
                throw new ArgumentNullException(nameof(instanceCoreObject));
            }

            m_InstanceCoreObject = instanceCoreObject;
            InstanceFObject = instanceFObject;
            // The by-copy instance is looked up once here and may be null; the factory is checked
            // for null only after this lookup has run.
            m_BlockCopyInstanceObject = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(instanceCoreObject);
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException(nameof(failsafeObjectFactory));
            }

            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        /// <summary>
        /// Throws InvalidOperationException when the instance cannot be wrapped as a fail-safe
        /// block.
        /// </summary>
        private IFBlock GetFBlock()
        {
            if (m_FailsafeObjectFactory.TryCreate(m_InstanceCoreObject, out IFBlock fBlock))
            {
                return fBlock;
            }

            throw new InvalidOperationException($"cant convert {m_InstanceCoreObject.GetName()} to FBlock");
        }

        /// <summary>
        /// Connected means a by-copy instance exists and has a version.
        /// </summary>
        public bool IsConnected => m_BlockCopyInstanceObject != null && m_BlockCopyInstanceObject.HasVersion();

        public bool IsInEditMode => IsConnected && m_BlockCopyInstanceObject.IsInWork();

        public string LibraryVersion
        {
            get
            {
                if (!IsConnected)
                {
                    throw new InvalidOperationException($"{m_InstanceCoreObject.GetName()} has no connection to library. Please ask IsConnected before");
                }
                return m_BlockCopyInstanceObject.GetVersion().ToSafetyVersionString();
            }
        }

        public bool IsTypeLibElementWithCoded
        {
            // The getter returns false without touching the block when not connected; the setter
            // has no connection check and throws through GetFBlock when the instance is not a
            // fail-safe block.
            get => IsConnected && GetFBlock().LibraryBlockInfoIsTypeLibElementithCoded;
            set => GetFBlock().LibraryBlockInfoIsTypeLibElementithCoded = value;
        }

        public string TypeName
        {
            get
            {
                if (!IsConnected)
                {
                    throw new InvalidOperationException($"{m_InstanceCoreObject.GetName()} has no connection to library. Please ask IsConnected before");
                }
                // The name is taken from the core object of the type behind the current version.
                return m_BlockCopyInstanceObject.GetVersion().GetTypeObject().CoreObject.GetName();
            }
        }

        public void Discard()
        {
            // Discarding requires both a library connection and edit mode; either one missing
            // throws.
            if (!IsConnected || !IsInEditMode)
            {
                throw new InvalidOperationException($"{m_InstanceCoreObject.GetName()} has no connection to library or is not in edit mode. Please ask IsConnected and IsInEditMode before");
            }
            m_BlockCopyInstanceObject.GetVersion().Discard();
        }


        public IFObject InstanceFObject { get; }
    }
}
