/*
 * Opens files from the installation meta service for one service directory, resolving the meta
 * access once in the constructor and delegating each Open call to it.
 */
namespace Siemens.Welrator.Rse.Logic.Services
{
	public class RseMetaFileAccess : Siemens.Welrator.Rse.Interfaces.Logic.Services.IRseMetaFileAccess
	{
		private Siemens.Automation.Basics.MetaService.IMetaAccess m_RseMetaAccess;

		public RseMetaFileAccess(string serviceDirectory)
		{
			this.m_RseMetaAccess = Siemens.Automation.Basics.MetaService.MetaServiceFacade.InstallationMetaService.GetServiceMeta(serviceDirectory);
			return;
		}

		public System.IO.Stream Open(string fileName)
		{
			return this.m_RseMetaAccess.Open(fileName);
		}
	}
}
