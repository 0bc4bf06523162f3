/*
 * Pairs an integer location id with the syntax issues found there; the issue list may be empty but
 * not null, and the given list reference is stored as is.
 */
using System;
using System.Collections.Generic;


namespace Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.SyntaxCheck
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
