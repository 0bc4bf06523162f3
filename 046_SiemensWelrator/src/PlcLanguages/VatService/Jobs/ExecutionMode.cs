namespace Siemens.Welrator.PlcLanguages.VatService.Jobs
{
	/// <summary>
	/// Flag-style values for how a job runs.
	/// </summary>
	internal enum ExecutionMode
	{
		None = 0,
		Cyclic = 1 << 0,
		Once = 1 << 1,
		/// <summary>
		/// 3 equals Cyclic | Once (1 | 2), so a flag test for either of them also matches
		/// SingleShot.
		/// </summary>
		SingleShot = 3,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		Continuous = 4,
	}
}
