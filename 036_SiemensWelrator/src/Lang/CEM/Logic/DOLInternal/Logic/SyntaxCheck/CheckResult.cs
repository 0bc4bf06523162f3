/*
 * Groups the syntax issues found for one location id; the list must not be null but may be empty.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.SyntaxCheck
{
	public class CheckResult
	{
		public int LocationId { get; }
		public IReadOnlyList<SyntaxIssue> Issues { get; }

		public CheckResult(int locationId, IReadOnlyList<SyntaxIssue> issues)
		{
			LocationId = locationId;
			Issues = issues ?? throw new ArgumentNullException(nameof(issues));
		}
	}
}
