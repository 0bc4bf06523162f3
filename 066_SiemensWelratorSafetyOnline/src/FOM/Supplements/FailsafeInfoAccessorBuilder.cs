/*
 * Builds FailsafeInfoAccessor supplements for failsafe objects of the FailsafeInfo or
 * OnlineFailsafeInfo type. The constructor stores the core object factory, InterfaceTypes reports
 * IFailsafeInfoAccessor as the supplement contract, and BuildSupplementObject checks the object's
 * type id before handing the object and the stored factory to the new accessor, which later uses
 * that factory to resolve its parent object.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Model;
using Siemens.Automation.ObjectFrame;


namespace Siemens.Welrator.Safety.Online.FOM.Supplements
{
    /// <summary>
    /// Class used to create fsupplment object instances of type <see cref="FailsafeInfoAccessor"/>
    /// </summary>
    internal class FailsafeInfoAccessorBuilder : SupplementBuilderBase
    {

        /// <summary>
        /// Handed unchanged to every accessor built here; set once in the constructor and never
        /// null afterwards.
        /// </summary>
        private readonly IFailsafeCoreObjectFactory m_FailsafeCoreObjectFactory;

        /// <summary>
        /// Creates a new instance of the <see cref="FailsafeInfoAccessorBuilder"/> class.
        /// </summary>
        /// <param name="failsafeCoreObjectFactory">The FOM factory object.</param>
        /// <exception cref="System.ArgumentNullException">Throws if any argument is null.</exception>
        public FailsafeInfoAccessorBuilder(IFailsafeCoreObjectFactory failsafeCoreObjectFactory)
        {
            if (failsafeCoreObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeCoreObjectFactory");
            }
            m_FailsafeCoreObjectFactory = failsafeCoreObjectFactory;
        }

        /// <inheritdoc />
        public override IEnumerable<Type> InterfaceTypes
        {
            // Returns a new single-element array on each read, listing the only interface this
            // builder serves.
            get { return new[] { typeof(IFailsafeInfoAccessor) }; }
        }

        /// <inheritdoc />
        protected override IFSupplementObject BuildSupplementObject(IFObject fobject)
        {
            if (fobject == null)
            {
                throw new ArgumentNullException("fobject");
            }

            // The throw needs both checks to fail, so an object with either type id passes.
            if (!fobject.TypeId.Equals(FailsafeInfo.TypeId) && !fobject.TypeId.Equals(OnlineFailsafeInfo.TypeId))
            {
                throw new FomFailsafeObjectCreationException(
                    String.Format("Failed to build a FailsafeInfoAccessor FOM object because the given object is not of type FailsafeInfo"));
            }

            return new FailsafeInfoAccessor(fobject, m_FailsafeCoreObjectFactory);
        }
    }
}
