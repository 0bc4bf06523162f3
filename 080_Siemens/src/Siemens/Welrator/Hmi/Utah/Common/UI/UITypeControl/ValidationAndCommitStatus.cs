namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl
{
	/// <summary>
	/// The outcome of validating and committing the value typed into a type control: whether it
	/// was valid, whether it was written, and whether an in-place control edited it.
	/// </summary>
	internal class ValidationAndCommitStatus
	{
		public bool ValidProperty { get; set; }

		public bool ValueCommitted { get; set; }

		public bool IsInPlaceControl { get; set; }
	}
}
