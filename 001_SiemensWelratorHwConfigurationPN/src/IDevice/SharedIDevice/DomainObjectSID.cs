using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// Implements <see cref="IDomainObjectSID" />
    /// </summary>
    internal class DomainObjectSID : IDomainObjectSID
    {
        private readonly CoreOrConfigObject m_CoreOrConfig;

        /// <summary>
        /// Initializes a new instance of the <see cref="DomainObjectSID"/> class.
        /// </summary>
        /// <param name="coreOrConfig">The core object or config object wrapped by this <see cref="IDomainObjectSID"/>.</param>
        /// <exception cref="ArgumentNullException">The constructor throws, if the <paramref name="coreOrConfig"/> object is not set.</exception>
        public DomainObjectSID(CoreOrConfigObject coreOrConfig)
        {
            // Null is refused here, so every member below may dereference the wrapped object
            // without checking.
            m_CoreOrConfig = coreOrConfig ?? throw new ArgumentNullException(nameof(coreOrConfig));
        }

        /// <summary>
        /// Gets the underlying core HWCN object.
        /// </summary>
        public ICoreObject CoreObject => m_CoreOrConfig.CoreObject;

        /// <summary>
        /// Gets the underlying config HWCN object.
        /// </summary>
        public IConfigBase ConfigObject => m_CoreOrConfig.ConfigObject;

        /// <summary>
        /// Returns the internally encapsulated object.
        /// </summary>
        public CoreOrConfigObject CoreOrConfigObject => m_CoreOrConfig;

        /// <summary>
        /// Returns the facade to the HWCN basics.
        /// </summary>
        public IHwcnBasicsFacade HwcnBasicsFacade => m_CoreOrConfig.HwcnBasicsFacade;

        /// <summary>
        /// Returns the name of the HWCN object.
        /// </summary>
        public string Name => m_CoreOrConfig.CoreObject.GetName();

        /// <summary>
        /// Returns the parent of the domain object.
        /// <para>Return <value>null</value>, if no parent is set.</para>
        /// </summary>
        protected IDomainObjectSID GetParent()
        {
            // Parent navigation uses the config side, unlike the link lookups, which use the core
            // object.
            IConfigBase parent = NavigationUtilities.GetParent((IConfigObject)ConfigObject);
            if (parent == null)
                return null;
            // The factory picks the concrete wrapper type from the parent object.
            return DomainObjectFactorySID.Create(parent);
        }

        #region IDomainObjectSID implementation

        /// <summary>
        /// Returns the parent of the domain object.
        /// <para>Return <value>null</value>, if no parent is set.</para>
        /// <para>Returns always null for devices.</para>
        /// </summary>
        IDomainObjectSID IDomainObjectSID.Parent => this.GetParent();

        /// <summary>
        /// Returns the device of the domain object.
        /// <para>Return <value>null</value>, if no parent is set.</para>
        /// </summary>
        IDeviceSID IDomainObjectSID.Device
        {
            get
            {
                ICoreObject device = NavigationUtilities.GetDeviceFromDeviceItem(this.CoreObject);
                // Null when the core object has no device, as for a device itself.
                return device == null ? null : DomainObjectFactorySID.Create<IDeviceSID>(device);
            }
        }

        /// <summary>
        /// Returns all linked domain objects of the given <paramref name="relationId"/>.
        /// </summary>
        /// <param name="relationId">The relationship ID.</param>
        /// <returns>An enumerable of linked domain objects.</returns>
        public IEnumerable<IDomainObjectSID> GetLinkedObjects(RelationId relationId)
        {
            // Unfiltered; every linked object gets a wrapper of its own kind from the factory.
            return GetLinkedObjects(this.CoreObject, relationId).Select(DomainObjectFactorySID.Create);
        }

        /// <summary>
        /// Gets the linked object via the specified <paramref name="relationId"/>, if any.
        /// </summary>
        /// <param name="relationId">The relationship ID.</param>
        /// <returns>The linked object.</returns>
        public IDomainObjectSID GetLinkedObject(RelationId relationId)
        {
            var linkedCoreObject = GetLinkedObject(this.CoreObject, relationId);
            return linkedCoreObject == null ? null : DomainObjectFactorySID.Create(linkedCoreObject);
        }


        /// <summary>
        /// Gets the linked object via the specified <paramref name="relationId"/>, if any.
        /// </summary>
        /// <typeparam name="T">An <see cref="IDomainObjectSID"/>.</typeparam>
        /// <param name="relationId">The relationship ID.</param>
        /// <returns>An domain object or <c>null</c>.</returns>
        public T GetLinkedObject<T>(RelationId relationId) where T : IDomainObjectSID
        {
            var linkedObject = GetLinkedObject(relationId);
            // A linked object of another wrapper type gives default(T), the same as no link at
            // all.
            return linkedObject is T obj ? obj : default(T);
        }

        /// <summary>
        /// Gets the linked objects via the specified <paramref name="relationId"/>, if any.
        /// </summary>
        /// <typeparam name="T">An <see cref="IDomainObjectSID"/>.</typeparam>
        /// <param name="relationId">The relationship ID.</param>
        /// <returns>An enumerable of linked domain objects or an empty enumerable.</returns>
        public IEnumerable<T> GetLinkedObjects<T>(RelationId relationId) where T : IDomainObjectSID
        {
            // Objects of other types are dropped silently, so an empty result can also mean only
            // type mismatches.
            return GetLinkedObjects(relationId).OfType<T>();
        }

        /// <summary>
        /// Gets the linked objects via the specified <paramref name="relationId"/>, if any.
        /// </summary>
        /// <param name="relationId">The relationship ID.</param>
        /// <param name="itemTypes">The <see cref="DeviceItemTypes"/> to filter the result by.</param>
        public IEnumerable<IDomainObjectSID> GetLinkedObjects(RelationId relationId, DeviceItemTypes itemTypes)
        {
            foreach (var item in GetLinkedObjects(this.CoreObject, relationId))
            {
                // The type is filtered on the raw core object before wrapping, so nonmatching
                // objects are never wrapped.
                if (DeviceItemType.Get(item).IsAnyTypeOf((long)itemTypes))
                    yield return DomainObjectFactorySID.Create(item);
            }
        }

        /// <summary>
        /// Gets the relations objects of the given <paramref name="relationId"/>.
        /// If there are no related objects, an empty enumerator is returned.
        /// </summary>
        /// <typeparam name="T">The domain object type.</typeparam>
        /// <param name="relationId">The relationship ID.</param>
        /// <param name="itemTypes">The <see cref="DeviceItemTypes"/> to filter the result by.</param>
        /// <returns>An enumerable of child objects of the provided type.</returns>
        public IEnumerable<T> GetLinkedObjects<T>(RelationId relationId, DeviceItemTypes itemTypes) where T : IDomainObjectSID
        {
            return GetLinkedObjects(relationId, itemTypes).OfType<T>();
        }

        /// <summary>
        /// Gets the related core objects via the specified relation. (which are parents, if existing) of this ICoreObject
        /// </summary>
        /// <param name="coreObject">The core object</param>
        /// <param name="relationId">The relationship ID</param>
        private static IEnumerable<ICoreObject> GetLinkedObjects(ICoreObject coreObject, RelationId relationId)
        {
            // Lazy iterator: the collection is opened on the first MoveNext and disposed when
            // enumeration ends or is abandoned, so callers must finish or dispose the enumerator.
            using (ICoreObjectCollection collection = coreObject.TryGetLinkedObjects(relationId, GetLinkedObjectsFlags.RetryOneTime))
            {
                // A failed lookup yields an empty sequence instead of throwing.
                if (collection == null)
                    yield break;

                foreach (ICoreObject result in collection)
                    yield return result;
            }
        }

        /// <summary>
        /// Gets the related core object via the specified relation. (which are parents, if existing) of this ICoreObject
        /// </summary>
        /// <param name="coreObject">The core object</param>
        /// <param name="relationId">The relationship ID</param>
        private static ICoreObject GetLinkedObject(ICoreObject coreObject, RelationId relationId)
        {
            return coreObject.GetLinkedObject(relationId);
        }
        #endregion

        #region Overriden from object

        /// <inheritdoc/>
        public override string ToString()
        {
            // Example: a wrapper of class MastersystemSID named 'MS1' prints as
            // IMastersystemSID('MS1'|core object).
            return $"I{GetType().Name}('{this.Name}'|{this.CoreObject})";
        }
        #endregion
    }
}
