using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Model;
using Siemens.Automation.ObjectFrame;


namespace Siemens.Welrator.Safety.Online.FOM.Supplements
{
    /// <summary>
    /// This class represent a supplement object which gives access to the online failsafe info core object.
    /// </summary>
    internal class FailsafeInfoAccessor : FailsafeSupplementObjectBase<IFObject>, IFailsafeInfoAccessor
    {
        private readonly IFailsafeCoreObjectFactory m_FailsafeCoreObjectFactory;

        /// <summary>
        /// Creates a new instance of the <see cref="FailsafeInfoAccessor"/> class.
        /// </summary>
        /// <param name="fObject">The failsafe object the supplement is based on.</param>
        /// <param name="failsafeCoreObjectFactory">The failsafe core object factory.</param>
        public FailsafeInfoAccessor(IFObject fObject, IFailsafeCoreObjectFactory failsafeCoreObjectFactory) : base(fObject)
        {
            // The factory is needed only when ParentObject is read, but a null is rejected at
            // construction.
            m_FailsafeCoreObjectFactory = failsafeCoreObjectFactory ?? throw new ArgumentNullException("failsafeCoreObjectFactory");
        }

        #region IFailsafeInfoAccessor implementation

        /// <inheritdoc/>
        public IFObject ParentObject
        {
            // The controller-target link is tried first; the proxy-to-folder link is used only
            // when that one is null. An info object placed in the plc therefore wins over a proxy.
            get
            {
                // check whether the failsafe info object is placed inside the plc or if it is a proxy inside the CPU object
                var failsafeInfoCoreObject = CoreObject.GetLinkedObject(FailsafeInfo.FailsafeInfoToControllerTarget) ??
                                             CoreObject.GetLinkedObject(FailsafeInfoProxy.FailsafeInfoProxyToFolder);

                IFObject parentObject;
                // If neither link exists, or the linked object has no failsafe form, the getter
                // throws. It never returns null.
                if (m_FailsafeCoreObjectFactory.TryCreate(failsafeInfoCoreObject, out parentObject))
                {
                    return parentObject;
                }

                throw new InvalidOperationException("Invalid data: Detected a failsafeinfo object without a related plc!");
            }
        }

        #endregion
    }
}
