using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface
{
	/// <summary>
	/// IHwConfig Domain client which provide a client which supports domain management in PN functions.
	/// Attention: This DLC is unique, means it provides a instance wide exitsting domain management object!
	/// </summary>
	public class HwcnDomainManagementProviderDlc : DlcBase, IHwcnDomainManagementProvider
	{
		#region private

		#region duplicated singleton instance

		/// <summary>
		/// There is one provider per DLC, created in the constructor and never replaced. Every
		/// property and feature lookup forwards to it, so features cached by the provider are
		/// shared for the life of this DLC.
		/// </summary>
		private readonly IHwcnDomainManagementProvider m_HwcnDomainManagerProvider;

		#endregion

		#endregion

		#region constructor/destructor

		/// <summary>
		/// constructor
		/// </summary>
		public HwcnDomainManagementProviderDlc()
		{
			m_HwcnDomainManagerProvider = new HwcnDomainManagementProvider();
		}

		#endregion

		#region public

		#region properties

		/// <summary>
		/// IDomainCreator interface for domain creational use cases
		/// </summary>
		public IDomainCreator DomainCreator
		{
			get
			{
				return m_HwcnDomainManagerProvider.DomainCreator;
			}
		}

		/// <summary>
		/// IDomainRemover interface for domain delete use cases
		/// </summary>
		public IDomainRemover DomainRemover
		{
			get
			{
				return m_HwcnDomainManagerProvider.DomainRemover;
			}
		}
		
		
		/// <summary>
		/// ISubnetToDomainNavigator interface for navigation 
		/// </summary>
		public ISubnetToDomainNavigator SubnetToDomainNavigator
		{
			get
			{
				return m_HwcnDomainManagerProvider.SubnetToDomainNavigator;
			}
		}

		/// <summary>
		/// IDomainToSubnetNavigator interface for navigation 
		/// </summary>
		public IDomainToSubnetNavigator DomainToSubnetNavigator
		{
			get
			{
				return m_HwcnDomainManagerProvider.DomainToSubnetNavigator;
			}
		}


		/// <summary>
		/// IDomainValidator interface for validation  
		/// </summary>
		public IDomainValidator DomainValidator
		{
			get
			{
				return m_HwcnDomainManagerProvider.DomainValidator;
			}
		}

		/// <summary>
		/// ISubnetUtils interface for subnet util tasks 
		/// </summary>
		public ISubnetUtils SubnetUtils
		{
			get
			{
				return m_HwcnDomainManagerProvider.SubnetUtils;
			}
		}

		/// <summary>
		/// IDomainAssignments interface for assignment tasks of domain participants
		/// e.g. assignment of interface submodules of I/O devices to the IRT-topology of a PROFINET subnet
		/// </summary>
		public IDomainAssignments Assignments
		{
			get
			{
				return m_HwcnDomainManagerProvider.Assignments;
			}
		}

		/// <summary>
		/// IDomainUtils tasks 
		/// </summary>
		public IDomainUtils DomainUtils
		{
			get
			{
				return m_HwcnDomainManagerProvider.DomainUtils;
			}
		}

		#endregion
		#region methods

		/// <summary>
		/// Get the requested domain manager feature
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public T GetDomainManagementFeature<T>()
		{
			return m_HwcnDomainManagerProvider.GetDomainManagementFeature<T>();
		}

		#endregion

        /// <summary>
        /// A null context throws before the base attach runs. Otherwise the result is exactly that
        /// of base.Attach.
        /// </summary>
        public override bool Attach(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            if (base.Attach(workingContext))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// A clone gets its own new provider and shares no cached features with this instance. It
        /// returns null when attaching fails, but a null context throws from Attach instead.
        /// </summary>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            IDlc dlc = new HwcnDomainManagementProviderDlc();
            if (!dlc.Attach(workingContext))
            {
                return null;
            }
            return dlc;
        }

		#endregion
	}
}
