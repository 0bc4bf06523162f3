/*
 * Builds and hands out the make-dependency data-access mapper and the core object mapper it
 * depends on, acting itself as the services object for both. A caller reads DataAccessMapper,
 * whose mapper is created with this container and calls back into CoreObjectMapper and
 * Create_MakeDependencyDataAccess. The core object mapper in turn asks this container for
 * CoreContext, which is taken from the services passed to Create. Each of the three values is
 * created on first request and kept in its field for later requests.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainModel;

using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Build.DACPrivate;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.Lang.Build.DAC
{
	internal class SplMakeDependencyRepository_Data_DiContainer : ISplMakeDependencyRepository_Data_DiContainer
                                                                , CoreObjectMapper.IServices
                                                                , SplMakeDependencyDataAccessMapper.IServices
	{
		/// <summary>
		/// Stays null until DataAccessMapper is first read, then the same instance is returned on
		/// every later read.
		/// </summary>
		private ISplMakeDependencyDataAccessMapper m_DataAccessMapper;
        private ICoreObjectMapper m_CoreObjectMapper;
		private ICoreContext m_CoreContext;


        internal interface IServices
		{
			ICoreContext CoreContext { get; }
		}


		#region ISplMakeDependencyRepository_Data_DiContainer

		ISplMakeDependencyDataAccessMapper ISplMakeDependencyRepository_Data_DiContainer.DataAccessMapper
                                                => m_DataAccessMapper ?? ( m_DataAccessMapper = new SplMakeDependencyDataAccessMapper( this ) );

        #endregion


        #region SplMakeDependencyDataAccessMapper.IServices

        internal ICoreObjectMapper CoreObjectMapper => m_CoreObjectMapper ?? (m_CoreObjectMapper = new CoreObjectMapper(this));

        ICoreObjectMapper SplMakeDependencyDataAccessMapper.IServices.CoreObjectMapper => CoreObjectMapper;

        #endregion SplMakeDependencyDataAccessMapper.IServices


        #region CoreObjectMapper.IServices

        /// <summary>
        /// Read from the injected services on first request and kept; if the services return null,
        /// nothing is stored and the next request asks them again.
        /// </summary>
        ICoreContext CoreObjectMapper.IServices.CoreContext => m_CoreContext ??
                                                              ( m_CoreContext = m_Services.CoreContext );

		#endregion CoreObjectMapper.IServices

		#region public

		/// <summary>
		/// The only way to get an instance, since the constructor is private; a null services
		/// argument throws ArgumentNullException.
		/// </summary>
		public static SplMakeDependencyRepository_Data_DiContainer Create( IServices services )
			=> new SplMakeDependencyRepository_Data_DiContainer( services );

		#endregion public

		#region private Implementation

		private readonly SplMakeDependencyRepository_Data_DiContainer.IServices m_Services;

		private SplMakeDependencyRepository_Data_DiContainer(IServices services)
		{
            m_Services = services ?? throw new ArgumentNullException(nameof(services));
		}

		#endregion private Implementation

		#region SplMakeDependencyDataAccessMapper.IServices

		/// <summary>
		/// Returns a data access only when the object's type passes IsTypeOf for EAMTZTagData or
		/// IecplUtilities finds an IECPL object for it, and returns null for anything else. Because
		/// of the short-circuit, the IECPL lookup runs only when the type check fails.
		/// </summary>
		ISplMakeDependencyDataAccess SplMakeDependencyDataAccessMapper.IServices.Create_MakeDependencyDataAccess(ICoreObject coreObject)
		{
			if (coreObject.GetObjectType().IsTypeOf(EAMTZTagData.FullName) ||
				IecplUtilities.GetIECPLObject(coreObject) != null)
			{
				return new SplMakeDependencyDataAccess(coreObject,
													   CoreObjectMapper);
			}

			return null;
		}

		#endregion SplMakeDependencyDataAccessMapper.IServices
	}
}
