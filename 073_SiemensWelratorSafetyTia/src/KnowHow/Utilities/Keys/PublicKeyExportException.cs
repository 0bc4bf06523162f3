using System;

namespace Siemens.Welrator.Safety.Tia.KnowHow.Utilities.Keys
{
	/// <summary>
	/// Exception that is thrown in class <see cref="AsymmetricKey"/>
	/// </summary>
	/// <InternalApi />
	public class PublicKeyExportException : Exception
	{
		public PublicKeyExportException()
		{
		}
	}
}
