using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Online.FOM.Supplements;

namespace Siemens.Welrator.Safety.Online.FOM.Package
{
    /// <summary>
    /// FOM package for the online service.
    /// </summary>
    internal class OnlineServiceFomPackage : IFomPackage
    {
        /// <summary>
        /// The list is filled once in the constructor and never changed afterwards, so
        /// SupplementBuilders always returns the same two builders.
        /// </summary>
        private readonly IList<IFSupplementBuilder> m_SupplementBuilders = new List<IFSupplementBuilder>();
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineServiceFomPackage"/> class.
        /// </summary>
        /// <param name="failsafeObjectFactory">The FOM factory object</param>
        /// <exception cref="System.ArgumentNullException">throws if any argument is null.</exception>
        public OnlineServiceFomPackage(IFailsafeObjectFactory failsafeObjectFactory)
        {
            // The factory is checked before CreateBuilders runs, because both builders would
            // otherwise reject a null factory with their own exception.
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }

            m_FailsafeObjectFactory = failsafeObjectFactory;
            CreateBuilders();
        }

        #region IFomPackage Members

        /// <inheritdoc />
        public IEnumerable<IFSupplementBuilder> SupplementBuilders
        {
            get { return m_SupplementBuilders; }
        }

        /// <inheritdoc />
        public IEnumerable<IFObjectBuilder<object>> FObjectBuilders
        {
            // This package adds supplements only; it contributes no object builders.
            get { return Enumerable.Empty<IFObjectBuilder<object>>(); }
        }

        #endregion

        /// <summary>
        /// This method creates all supplement instances.
        /// </summary>
        private void CreateBuilders()
        {
            // The object factory is passed where the builders expect IFailsafeCoreObjectFactory,
            // so it must implement that interface as well.
            m_SupplementBuilders.Add(new FailsafeInfoAccessorBuilder(m_FailsafeObjectFactory));
            m_SupplementBuilders.Add(new FolderAccessorBuilder(m_FailsafeObjectFactory));
        }
    }
}
