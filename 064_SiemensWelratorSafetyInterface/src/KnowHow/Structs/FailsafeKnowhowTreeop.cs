namespace Siemens.Welrator.Safety.Interface.KnowHow.Structs
{
    /// <summary>
    /// Knowhow protection TreeOp
    /// </summary>
    public class FailsafeKnowhowTreeop
    {
		/// <summary>
		/// TreeOP has EN ENO
		/// </summary>
		public bool HasEnEno { get; set; }

		/// <summary>
		/// TreeOp flag
		/// </summary>
		public int IsValidTreeOp { get; set; }
	}
}
