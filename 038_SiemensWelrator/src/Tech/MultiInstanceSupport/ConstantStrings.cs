/*
 * Collects string identifiers used to look up services by id, for example through the resolver's
 * Get calls in TOProxyUIL. Each value must match the identifier its service is registered under,
 * character for character.
 */
namespace Siemens.Welrator.Tech.MultiInstanceSupport
{
	public static class ConstantStrings
	{
		public const string CommandProcessorId = "Siemens.Automation.CommonServices.CommandProcessor";
		public const string TechnologicalServiceId = "Siemens.Simatic.PlcLanguages.TechnologicalService.TechnologicalService";
		public const string CompilerDescriptionServiceId = "PlcLanguages.BlockLogic.CompilerDescriptionService";
		public const string IconServiceId = "Siemens.Automation.CommonServices.IconService";
		public const string CorePersistenceId = "Siemens.Automation.ObjectFrame.CorePersistence";
		public const string TiaProjectManagerId = "Siemens.Automation.ProjectManager.TiaProjectManager";
		public const string MultiInstanceServiceId = "Siemens.Simatic.Tech.MultiInstanceSupport.DOL.MultiInstanceService";
	}
}
