/*
 * Validation outcome for a proposed new name; the message must be non-null even for a valid
 * result.
 */
using System;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.Rename
{
	public class RenameValidateValueResult
	{
		public bool IsValid { get; }

		public string ErrorMessage { get; }

		public RenameValidateValueResult(bool isValid, string errorMessage)
		{
			IsValid = isValid;
			ErrorMessage = errorMessage ?? throw new ArgumentNullException(nameof(errorMessage));
		}
	}
}
