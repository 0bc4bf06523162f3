namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
	/// <summary>
	/// Contains all XML attributes that can be assigned to a technological service meta nodes
	/// </summary>
	internal static class AttributeNames
	{
		public const string ObjectTypeName = "name";
		public const string PortalView = "portalView";
		public const string AllowReplaceEditor = "allowReplaceEditor";
	}
}
