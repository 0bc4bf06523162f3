/*
 * Maps a byte id to a make state data access. The core object is looked up through the shared
 * ICoreObjectMapper and, if present, handed to the services factory. A failed lookup returns null,
 * and a null id throws ArgumentNullException.
 */
using System;
using Siemens.Welrator.Lang.Build.DACPrivate;

namespace Siemens.Welrator.Lang.Build.DAC
{
	internal class SplMakeStateDataAccessMapper : ISplMakeStateDataAccessMapper
	{
		internal interface IServices
		{
			ICoreObjectMapper CoreObjectMapper { get; }

			ISplMakeStateDataAccess Create_SplMakeStateDataAccess(Automation.ObjectFrame.ICoreObject coreObject);
		}

		private readonly IServices m_Services;

		public SplMakeStateDataAccessMapper(IServices services)
		{
			m_Services = services ?? throw new ArgumentNullException("services");
		}

		ISplMakeStateDataAccess ISplMakeStateDataAccessMapper.TryGetDataAccess(byte[] id)
		{
			if (id == null)
			{
				throw new ArgumentNullException("id");
			}
			Automation.ObjectFrame.ICoreObject coreObject = m_Services.CoreObjectMapper.TryGetCoreObject(id);
			if (coreObject != null)
			{
				return m_Services.Create_SplMakeStateDataAccess(coreObject);
			}
			return null;
		}
	}
}
