/*
 * Builds and hands out the make-state data-access mapper and the core object mapper, acting itself
 * as the services object for both. A caller reads DataAccessMapper; the mapper created with this
 * container calls back for the core object mapper and for Create_SplMakeStateDataAccess, and the
 * core object mapper calls back for CoreContext, which comes from the services given to Create.
 * Each value is created on first request and reused afterwards.
 */
using System;

using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Build.DACPrivate;

namespace Siemens.Welrator.Lang.Build.DAC
{
	internal class SplMakeStateRepository_Data_DiContainer : ISplMakeStateRepository_Data_DiContainer
                                                           , CoreObjectMapper.IServices
                                                           , SplMakeStateDataAccessMapper.IServices
	{
		/// <summary>
		/// Null until DataAccessMapper is first read, then reused.
		/// </summary>
		private ISplMakeStateDataAccessMapper m_DataAccessMapper;
        private ICoreObjectMapper m_CoreObjectMapper; 

        private ICoreContext m_CoreContext;

		internal interface IServices
		{
			ICoreContext CoreContext { get; }
		}


		#region ISplMakeStateRepository_Data_DiContainer

		ISplMakeStateDataAccessMapper ISplMakeStateRepository_Data_DiContainer.DataAccessMapper
                                                => m_DataAccessMapper ?? ( m_DataAccessMapper = new SplMakeStateDataAccessMapper( this ) );

        #endregion
        
        #region SplMakeStateDataAccessMapper.IServices

        /// <summary>
        /// The single place that creates the core object mapper, with this container as its
        /// services, so its CoreContext requests come back here.
        /// </summary>
        ICoreObjectMapper SplMakeStateDataAccessMapper.IServices.CoreObjectMapper
                                                => m_CoreObjectMapper ?? ( m_CoreObjectMapper = new CoreObjectMapper( this ) );

        /// <summary>The mapper the repository's data access uses (the DLC hands it on).</summary>
        internal ICoreObjectMapper CoreObjectMapper => ((SplMakeStateDataAccessMapper.IServices)this).CoreObjectMapper;

        #endregion SplMakeStateDataAccessMapper.IServices


        #region CoreObjectMapper.IServices

        /// <summary>
        /// Taken from the injected services on first request; a null result is not stored, so it is
        /// asked for again next time.
        /// </summary>
        ICoreContext CoreObjectMapper.IServices.CoreContext => m_CoreContext ??
                                                              ( m_CoreContext = m_Services.CoreContext );

		#endregion CoreObjectMapper.IServices

		#region public

		/// <summary>
		/// Sole entry point, because the constructor is private; null services throw
		/// ArgumentNullException.
		/// </summary>
		public static SplMakeStateRepository_Data_DiContainer Create( IServices services )
			=> new SplMakeStateRepository_Data_DiContainer( services );

		#endregion public

		#region private Implementation

		private readonly SplMakeStateRepository_Data_DiContainer.IServices m_Services;

		private SplMakeStateRepository_Data_DiContainer(IServices services)
		{
			m_Services = services ?? throw new ArgumentNullException(nameof(services));
		}

		#endregion private Implementation


		#region SplMakeStateDataAccessMapper.IServices

		/// <summary>
		/// Throws on a null object; otherwise returns a data access pairing the object with its
		/// IMakeData attribute set, or null when TryGetAttributeSet yields nothing that is an
		/// IMakeData.
		/// </summary>
		ISplMakeStateDataAccess SplMakeStateDataAccessMapper.IServices.Create_SplMakeStateDataAccess( ICoreObject coreObject )
		{
			if( coreObject == null ) throw new ArgumentNullException( nameof( coreObject ) );

			if( coreObject.TryGetAttributeSet( typeof( IMakeData ), false ) is IMakeData sIMakeData )
				return new SplMakeStateDataAccess( coreObject, sIMakeData );

			return null;
		}

		#endregion
	}
}
