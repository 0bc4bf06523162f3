using System;

namespace Siemens.Welrator.Safety.Tia.KnowHow.Utilities.Keys
{
	/// <summary>
	/// Exception that is thrown in class <see cref="Certificate"/> when signing fails or a signature does not verify
	/// </summary>
	/// <InternalApi />
	public class CertificateNotValidException : Exception
	{
		public CertificateNotValidException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// The certificate of the name and version did not verify.
		/// </summary>
		public CertificateNotValidException(string name, string version)
			: base("Certificate '" + name + "' version '" + version + "' is not valid")
		{
		}
	}
}
