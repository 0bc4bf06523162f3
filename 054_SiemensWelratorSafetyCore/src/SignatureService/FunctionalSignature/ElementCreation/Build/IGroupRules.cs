/*
 * Maps a SystemElreViatemSignatureCodeGroup to a GroupRule, exposes a parent rule, and resolves
 * two rules back to their common root group.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Build
{
  interface IGroupRules
  {
    GroupRule ParentGroupRule { get; }

    GroupRule GetGroupRule(SystemElreViatemSignatureCodeGroup codeGroup);

    SystemElreViatemSignatureCodeGroup GetCommonRoot(
      GroupRule targetGroup,
      GroupRule actualGroup);
  }
}
