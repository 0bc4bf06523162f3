/*
 * Maps a byte id to a make dependency data access. It resolves the core object through the shared
 * ICoreObjectMapper and, when one is found, has the services factory create the access for it. An
 * unknown id returns null, while a null id throws ArgumentNullException.
 */
using System;
using Siemens.Welrator.Lang.Build.DACPrivate;

namespace Siemens.Welrator.Lang.Build.DAC
{
	internal class SplMakeDependencyDataAccessMapper : ISplMakeDependencyDataAccessMapper
	{
		internal interface IServices
		{
			ICoreObjectMapper CoreObjectMapper { get; }

			ISplMakeDependencyDataAccess Create_MakeDependencyDataAccess(Automation.ObjectFrame.ICoreObject coreObject);
		}

		private readonly IServices m_Services;

		public SplMakeDependencyDataAccessMapper(IServices services)
		{
			if (services == null)
			{
				throw new ArgumentNullException("services");
			}
			m_Services = services;
		}

		ISplMakeDependencyDataAccess ISplMakeDependencyDataAccessMapper.TryGetDataAccess(byte[] id)
		{
			if (id == null)
			{
				throw new ArgumentNullException("id");
			}
			Automation.ObjectFrame.ICoreObject coreObject = m_Services.CoreObjectMapper.TryGetCoreObject(id);
			if (coreObject != null)
			{
				return m_Services.Create_MakeDependencyDataAccess(coreObject);
			}
			return null;
		}
	}
}
