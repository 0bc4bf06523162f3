using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface
{
	/// <summary>
	/// This is the implementation of the class DomainUtils. 
	/// </summary>
	public class DomainUtils : IDomainUtils
    {
        #region private

        /// <summary>
        /// The aspect is created on first use through the property below. It is then reused by
        /// every call on this instance.
        /// </summary>
        private DomainUtilsBLAspect m_DomainUtilsBLAspect = null;
        private DomainUtilsBLAspect DomainUtilsBLAspect
        {
            get
            {
                if (m_DomainUtilsBLAspect == null)
                {
                    m_DomainUtilsBLAspect = new DomainUtilsBLAspect();
                }

                return m_DomainUtilsBLAspect;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Check if a domain is a sync domain or not
        /// </summary>
        /// <param name="domain">the domain</param>
        /// <returns>true if it is a sync domain, false otherwise </returns>
        public bool IsSyncDomain(ICoreObject domain)
        {
            return DomainUtilsBLAspect.IsSyncDomain(domain);
        }

        /// <summary>
        /// Gets the domain relation name
        /// </summary>
        /// <returns></returns>
        public string GetDomainRelationName()
        {
            return DomainUtilsBLAspect.GetDomainRelationName();
        }

        /// <summary>
        /// Gets the domain name
        /// </summary>
        /// <param name="domain"></param>
        /// <returns></returns>
        public string GetDomainName(ICoreObject domain)
        {
            // The name is read directly through AttributeUtilities instead of the aspect, so it
            // does not depend on the aspect's domain handling.
            return AttributeUtilities.GetName(domain);
        }
        #endregion
    }
}
