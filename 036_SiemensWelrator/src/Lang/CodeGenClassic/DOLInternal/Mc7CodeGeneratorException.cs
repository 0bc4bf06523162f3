using System;

namespace Siemens.Welrator.Lang.CodeGenClassic.DOLInternal
{
	/// <summary>
	/// Serializable so it can cross application domain boundaries.
	/// </summary>
	[Serializable]
	public class Mc7CodeGeneratorException : Exception
	{
		public Mc7CodeGeneratorException(String msg)
			: base(msg)
		{ }
	}
}
