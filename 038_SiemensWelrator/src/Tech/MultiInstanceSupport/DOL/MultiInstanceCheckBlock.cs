/*
 * Checks one code or data block for consistency between its TOProxies and the members
 * TOProxyCreator expects to carry one. Each proxy is first checked alone by
 * MultiInstanceCheckTOProxy. Proxies with a valid library subtype are then matched against the
 * expected members, which are used up as they match. Check reaches the consistency service's
 * IResult through CheckRepairInfoToResult, which forwards only errors and warnings.
 */
namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Automation.ObjectFrame.Consistency.Public.CustomAttributes;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.CheckRepair;
    using Siemens.Automation.ObjectFrame.Consistency.Public.Interfaces;
    using Siemens.Automation.ObjectFrame.ConsistencyService;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    using DOLExternal;

    /// <summary>
    /// C0030:0102 member of TOProxy has a library subtype but is not expected to have a TOProxy
    /// C0030:0103 for member in block more than one TOProxy exists
    /// C0030:0104 TOProxy missing for member of block
    /// </summary>
    [Check("check codeblocks and datablocks for TO multiinstance integrity")]
    [SupportedMessageId("C0030:0102", "member of TOProxy has a library subtype but is not expected to have a TOProxy")]
    [SupportedMessageId("C0030:0103", "for member in block more than one TOProxy exists")]
    [SupportedMessageId("C0030:0104", "TOProxy missing for member of block")]
    internal sealed class MultiInstanceCheckBlock : ICoreObjectCheck
    {
        /// <summary>
        /// A null object throws. Info messages from CheckBlock are dropped by the adapter; only
        /// errors and warnings reach the IResult.
        /// </summary>
        void ICoreObjectCheck.Check(ICoreObject coreObject, IResult result)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            ICheckRepairInfo checkRepairInfo = new CheckRepairInfoToResult(result);
            CheckBlock(coreObject, checkRepairInfo);
        }

        /// <summary>
        /// Only code blocks and data blocks are handed to this check.
        /// </summary>
        IEnumerable<TypeId> ICoreObjectCheck.ConsideredObjectTypes
        {
            get
            {
                yield return CodeBlockData.TypeId;
                yield return DataBlockData.TypeId;
            }
        }

        /// <summary>
        /// Returns true when the block has proxies or expected members and no expected member is
        /// left unmatched. A block with neither proxies nor expected members returns false.
        /// </summary>
        public static bool CheckBlock(ICoreObject coreObject, ICheckRepairInfo result)
        {
            var codeChanged = false;
            result.Output(MessageType.Info,
                $"C0030:0101 start checking block {coreObject.GetFullName()}");

            var subject = coreObject.GetBlock();
            ICoreObjectCollection toProxies = TOProxy.GetTOProxies(coreObject);

            // A mutable copy: each matched member is removed, so whatever remains afterwards has
            // no proxy.
            var templateMembers = TOProxyCreator.GetMiToMember(subject).ToList();
            var toProxiesWithValidLibType = new List<IMember>();
            // Because && binds tighter than ||, this holds when there is at least one proxy or at
            // least one expected member.
            if (toProxies != null && toProxies.Count > 0 || templateMembers.Any())
            {
                if (toProxies != null)
                {
                    foreach (ICoreObject toProxyCO in toProxies)
                    {
                        MultiInstanceCheckTOProxy.CheckTOProxy(toProxyCO, result, MessageType.Error);
                        var toProxy = toProxyCO.GetTOProxyDOL();
                        if (toProxy != null && toProxy.HasValidLibType())
                        {
                            var member = toProxy.Member;
                            // A member already matched by an earlier proxy is reported as a
                            // duplicate. This test comes first because the match removed the
                            // member from templateMembers.
                            if (toProxiesWithValidLibType.Contains(member))
                            {
                                result.Output(MessageType.Error,
                                    $"C0030:0103 for member {member.AccessPath.ToString()} in block {coreObject.GetFullName()} more than one TOProxy exists");
                            }
                            else if (!templateMembers.Contains(member))
                            {
                                result.Output(MessageType.Error,
                                    $"C0030:0102 member {member.AccessPath.ToString()} of TOProxy {toProxyCO.GetFullName()} in block {coreObject.GetFullName()} has a library subtype but is not expected to have a TOProxy");
                            }
                            else
                            {
                                templateMembers.Remove(member);
                                toProxiesWithValidLibType.Add(member);
                            }
                        }
                    }
                }

                // Each leftover expected member is reported as missing. Only when none is left
                // does the method return true.
                if (templateMembers.Count > 0)
                {
                    foreach (var member in templateMembers)
                    {
                        result.Output(MessageType.Error,
                            $"C0030:0104 TOProxy missing for member {member.AccessPath.ToString()} of block {coreObject.GetFullName()}");
                    }
                }
                else
                {
                    codeChanged = true;
                }
            }

            result.Output(MessageType.Info,
                $"C0030:0102 done checking block {coreObject.GetFullName()}");

            return codeChanged;
        }
    }
}
