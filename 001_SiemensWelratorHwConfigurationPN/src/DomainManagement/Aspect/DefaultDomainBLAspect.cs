using System;
using BasStructure = Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
   using Constants = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;

   /// <summary>
   /// Implementation of the <see cref="IDefaultDomainBLAspect"/> interface.
   /// It contains methods to set a domain as standard domain. A standard
   /// domain means a domain where devices are inserted automatically.
   /// </summary>
   internal class DefaultDomainBLAspect : IDefaultDomainBLAspect
   {
      #region "Variables"

      /// <summary>
      /// Set once in the constructor; the subnet and ACF below are looked up lazily and then
      /// cached.
      /// </summary>
      private readonly BasStructure.IConfigBase s_Domain;

      private BasStructure.IConfigBase m_Subnet;

      private IAcfDomainManagement m_AcfDomainManagement;

      #endregion

      #region "Properties"

      private BasStructure.IConfigBase Subnet
      {
         // Cached only once found; a domain without a subnet repeats the lookup on every access.
         get { return m_Subnet ?? (m_Subnet = s_Domain.LinkAccess.GetLinkedObject((int)DomainData.Subnet)); }
      }

      private IAcfDomainManagement AcfDomainManagement
      {
         // Null when there is no subnet or the subnet has no domain management ACF; SetDefault and
         // IsDefault then both report false.
         get { return m_AcfDomainManagement ?? (m_AcfDomainManagement = Subnet?.AcfManager.GetSingleAcfByInterface(typeof(IAcfDomainManagement)) as IAcfDomainManagement); }
      }

      #endregion

      #region "Constructor"

      /// <summary>
      /// Constructor of the <see cref="DefaultDomainBLAspect"/>.
      /// </summary>
      /// <param name="domain">"domain" has to be a valid domain at the constructor 
      /// call otherwise an ArgumentNullException is thrown.</param>
      public DefaultDomainBLAspect(BasStructure.IConfigBase domain, Constants.AttributeValues.PnDomainType domainType)
      {
         if(domain == null)
         {
            throw new ArgumentNullException("domain");
         }
         s_Domain = domain;

         // The type decides which default slot the domain claims, so one domain of each type can
         // be default on a subnet.
         DomainType = domainType;
      }
      #endregion

      #region "IDefaultDomainBLAspect Members"

      /// <summary>
      /// Call to this method will try to set the domain this aspect was created
      /// for to be the standard domain.
      /// </summary>
      /// <returns>
      /// -true if set operation is successful.
      /// -false if set operation fails.
      /// </returns>
      public bool SetDefault()
      {
         var isSetDefaultSuccess = false;
         if (AcfDomainManagement != null)
         {
            isSetDefaultSuccess = AcfDomainManagement.AssignAsDefaultDomain(s_Domain, DomainType);
         }
         return isSetDefaultSuccess;
      }

      public bool IsDefault
      {
         get
         {
            var returnValue = false;

            if (AcfDomainManagement != null)
            {
               returnValue = AcfDomainManagement.IsDefaultDomain(s_Domain, DomainType);
            }
            return returnValue;
         }
      }

      #endregion

      #region "IDefaultDomainBLAspect Members"
      public Constants.AttributeValues.PnDomainType DomainType { get; private set; }
      #endregion
   }
}
