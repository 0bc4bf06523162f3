namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// An object type of a replace on paste: whether the user may choose it and whether its objects
	/// are replaced (the list of the replace dialog shows the type name).
	/// </summary>
	public class ReplacementSelectionEntry
	{
		public ReplacementSelectionEntry(string typeName, bool canSelect, bool replace)
		{
			this.TypeName = typeName;
			this.CanSelect = canSelect;
			this.Replace = replace;
		}

		public string TypeName { get; }

		public bool CanSelect { get; }

		public bool Replace { get; set; }
	}
}
