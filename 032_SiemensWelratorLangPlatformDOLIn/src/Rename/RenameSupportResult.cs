/*
 * Answer to whether renaming is supported, with the token it refers to; the token is required even
 * when the answer is no.
 */
using System;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.Rename
{
	public class RenameSupportResult
	{
		public bool IsSupported { get; }

		public RenameToken SupportedToken { get; }

		public RenameSupportResult(bool isSupported, RenameToken supportedToken)
		{
			IsSupported = isSupported;
			SupportedToken = supportedToken ?? throw new ArgumentNullException(nameof(supportedToken));
		}
	}
}
