namespace Siemens.Welrator.Lang.CrossReference.XRefBrowsable
{
	/// <summary>
	/// The separators of the texts the cross-reference builds: between a software unit and the rest, between the
	/// members of a name (a.b), between the levels of a path (each level shown with and without its indexes), and
	/// before the usage of a reference.
	/// </summary>
	internal static class Separator
	{
		public const string Unit = "::";

		public const string Name = ".";

		public const string Path = "/";

		public const string Usage = " @";
	}
}
