/*
 * Carries the project id that every event records right after the product.
 */
namespace Siemens.Welrator.Safety.Telemetry.Dto
{
	internal sealed class ProjectInformation : SafetyInformation
	{
		public string Id { get; }

		public ProjectInformation(string projectId)
		{
			Id = projectId;
		}
	}
}
