/*
 * Exposes fail-safe object creation for core objects and for browsables, and hands all real work
 * to a FomCoreObjectsBl built on first use. The browsable entry points accept only ICoreObject
 * instances and forward them to the core-object methods. CreateBlock first records a block
 * identity in the identity storage, then creates the object. Both services used here are
 * registered in OnPostAttach, so every creation or Clear call depends on the component having been
 * attached first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.Trace;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Diagnostics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Sepl;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interface.WrappedExceptions;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FOM /* NEVER USE SUBNAMESPACING! */
{
    internal class FailsafeCoreObjectFactory : AbstractDlc, IFailsafeCoreObjectFactory, IAbstractFailsafeObjectFactory<IBrowsable>
    {
        private IAbstractFailsafeObjectFactory<ICoreObject> m_FomCoreObjectsBl;

        /// <summary>
        /// Built lazily on first access and then reused; it resolves IFomCoreObjectsBlFactory,
        /// which exists only after OnPostAttach has registered it.
        /// </summary>
        private IAbstractFailsafeObjectFactory<ICoreObject> FomCoreObjectsBl
            => m_FomCoreObjectsBl ?? (m_FomCoreObjectsBl = new FomCoreObjectsBl(Resolve<IFomCoreObjectsBlFactory>()));

        private FailsafeCoreObjectFactory()
        {
        }

        protected override void OnPostAttach()
        {
            // These registrations make both services available to Resolve, which FomCoreObjectsBl,
            // CreateBlock and Clear depend on.
            Register<IFailsafeBlockIdentityStorage>(Dlcs.FailsafeBlockIdentityStorage);
            Register<IFomCoreObjectsBlFactory, FomCoreObjectsBlFactory>();
        }

        protected override void OnPreDetach()
        {
            base.OnPreDetach();
        }

        protected override void OnDetach()
        {
            base.OnDetach();
        }

        #region Implementation of IAbstractFailsafeObjectFactory<CoreObject>

        public T Create<T>(ICoreObject obj) where T : class, IFObject => FomCoreObjectsBl.Create<T>(obj);

        public IEnumerable<T> Create<T>(IEnumerable<ICoreObject> objects) where T : class, IFObject => FomCoreObjectsBl.Create<T>(objects);

        public bool TryCreate<T>(ICoreObject obj, out T failsafeObject) where T : class, IFObject =>
            FomCoreObjectsBl.TryCreate<T>(obj, out failsafeObject);

        /// <summary>
        /// Uses this class's own TryCreate, so a null core object still throws
        /// ArgumentNullException instead of returning None.
        /// </summary>
        public Option<T> TryCreate<T>(ICoreObject obj) where T : class, IFObject =>
            TryCreate<T>(obj, out T result) ? Option.Some(result) : Option.None<T>();

        public IEnumerable<T> TryCreateList<T>(IEnumerable<ICoreObject> objects) where T : class, IFObject =>
            FomCoreObjectsBl.TryCreateList<T>(objects);

        #endregion

        #region Implementation of IFailsafeCoreObjectFactory

        /// <inheritdoc cref="IFailsafeCoreObjectFactory.CreateBlock{T}(IBlock, FBlockExtensions.FBlockIdentity)"/>
        public T CreateBlock<T>(IBlock block, FBlockExtensions.FBlockIdentity blockIdentity) where T : class, IFObject
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }
            if (blockIdentity == null)
            {
                throw new ArgumentNullException(nameof(blockIdentity));
            }

            // The identity is stored against the block's core object before creation, so it is
            // already in place when Create runs for that same core object.
            IFailsafeBlockIdentityStorage identityStorage = Resolve<IFailsafeBlockIdentityStorage>();
            identityStorage.SetIdentity(block.CoreObject, blockIdentity);

            return Create<T>(block.CoreObject);
        }

        #endregion

        #region Implementation of IFailsafeBrowsableFactory

        T IAbstractFailsafeObjectFactory<IBrowsable>.Create<T>(IBrowsable browsable)
        {
            if (browsable == null)
            {
                throw new ArgumentNullException(nameof(browsable));
            }

            // Only core objects can be built; any other browsable is rejected with an
            // ArgumentException rather than a false result.
            if (browsable is ICoreObject coreObject)
            {
                return Create<T>(coreObject);
            }
            throw new ArgumentException("browsable must be of type ICoreObject.");
        }

        IEnumerable<T> IAbstractFailsafeObjectFactory<IBrowsable>.Create<T>(IEnumerable<IBrowsable> browsableObjects)
        {
            // The input is enumerated twice, once here and once lazily by the Create loop, so a
            // single non-core element fails the whole call before any object is built; a null
            // sequence throws from Any.
            if (browsableObjects.Any(browsable => !(browsable is ICoreObject)))
            {
                throw new ArgumentException("All elements in browsableObjects must be of type ICoreObject.");
            }

            IEnumerable<ICoreObject> coreObjects = browsableObjects.Cast<ICoreObject>();
            return Create<T>(coreObjects);
        }

        bool IAbstractFailsafeObjectFactory<IBrowsable>.TryCreate<T>(IBrowsable browsable, out T failsafeObject)
        {
            // Null and non-core browsables both give false here instead of throwing.
            if (!(browsable is ICoreObject))
            {
                failsafeObject = default(T);
                return false;
            }
            return TryCreate(browsable as ICoreObject, out failsafeObject);
        }

        Option<T> IAbstractFailsafeObjectFactory<IBrowsable>.TryCreate<T>(IBrowsable browsable)
        {
            if (!(browsable is ICoreObject))
            {
                return Option.None<T>();
            }

            return TryCreate<T>(browsable as ICoreObject);
        }

        /// <summary>
        /// OfType drops null and non-core elements without error, so they simply do not appear in
        /// the result.
        /// </summary>
        IEnumerable<T> IAbstractFailsafeObjectFactory<IBrowsable>.TryCreateList<T>(IEnumerable<IBrowsable> browsableObjects) => TryCreateList<T>(browsableObjects.OfType<ICoreObject>());

        #endregion

        #region Implementation of ICoreObjectCache

        /// <inheritdoc cref="ICoreObjectCache.Clear"/>
        public void Clear()
        {
            // Clearing goes through the resolved factory's technical core object handler, not
            // through the lazily built FomCoreObjectsBl.
            Resolve<IFomCoreObjectsBlFactory>().FomTechnicalCoreObjectHandler.Clear();
        }

        #endregion Implementation of ICoreObjectCache

    }
}
