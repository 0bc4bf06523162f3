/*
 * Checks a technological data block proxy (TOProxy) for consistency with the block that owns it.
 * The framework calls Check for each object whose type is listed in ConsideredObjectTypes, and
 * Check wraps the result and hands the work to CheckTOProxy. CheckTOProxy runs its tests in a
 * fixed order: the owning-block link, the ITOProxy service, the version, the member at the access
 * path, then the subtype prefix and match. It stops at the first failure and reports it under its
 * C0030 message id. Info messages mark the start and end of every run, and the returned flag is
 * true only when every applicable test passes.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.CheckRepair;
using Siemens.Automation.ObjectFrame.Consistency.Public.CustomAttributes;
using Siemens.Automation.ObjectFrame.Consistency.Public.Interfaces;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Tech.MultiInstanceSupport.DOLExternal;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{
    /// <summary>
    /// check if the TOProxys are up to date
    /// </summary>
    [CheckAttribute("check TOProxies for TO multiinstance integrity")]
    [SupportedMessageId("C0030:0203", "not aggregated by a block")]
    [SupportedMessageId("C0030:0204", "TOProxy does not support service ITOProxy")]
    [SupportedMessageId("C0030:0205", "member not found in block")]
    [SupportedMessageId("C0030:0206", "TOProxy subtype of FBs must start with FB")]
    [SupportedMessageId("C0030:0207", "TOProxy subtype of DBs must start with DB")]
    [SupportedMessageId("C0030:0208", "TOProxy subtype does not match member subtype")]
    [SupportedMessageId("C0030:0209", "TOProxy not actual version")]
    internal sealed class MultiInstanceCheckTOProxy : ICoreObjectCheck
    {
        /// <summary>
        /// check if TOProxy is up to date
        /// </summary>
        void ICoreObjectCheck.Check(ICoreObject coreObject, Automation.ObjectFrame.ConsistencyService.IResult result)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }
            // Adapts the consistency-service result to ICheckRepairInfo, the sink CheckTOProxy
            // writes to; CheckTOProxy is public static, so other callers can pass their own sink,
            // and its returned flag is ignored here because findings travel through the sink.
            var checkRepairInfo = new CheckRepairInfoToResult(result);
            CheckTOProxy(coreObject, checkRepairInfo);
        }

        /// <summary>
        /// TOProxy handled by this check
        /// </summary>
        IEnumerable<TypeId> ICoreObjectCheck.ConsideredObjectTypes
        {
            get
            {
                // Only this one type id is yielded, so Check is requested only for TOProxy
                // objects.
                yield return TechnologicalDataBlockProxyData.TypeId;
            }
        }

        /// <summary>
        /// Check a TOProxy for multi-instance integrity
        /// </summary>
        /// <param name="coreObject">A TOProxy coreObject</param>
        /// <param name="result">The check/ repair interface</param>
        /// <param name="messageType">message type of reported findings</param>
        /// <returns>true, if check/repair finished without errors</returns>
        public static bool CheckTOProxy(ICoreObject coreObject, ICheckRepairInfo result, MessageType messageType = MessageType.Error)
        {
            // messageType affects only findings; the start and done lines are always written as
            // Info.
            result.Output(MessageType.Info, $"C0030:0201 start checking TOProxy {coreObject.GetFullName()}");
            // ok starts false and is set true only in the two success branches, so any reported
            // finding makes the method return false.
            var ok = false;
            // get TOProxy owner
            var owner = coreObject.GetLinkedObject(TechnologicalDataBlockProxyData.TOProxySource, Automation.ObjectFrame.GetLinkedObjectsFlags.DependableOnly);
            if (owner == null)
            {
                result.Output(messageType, $"C0030:0203 TOProxy {coreObject.GetFullName()} is not aggregated by a block");
            }
            else
            {
                // get TOProxy support
                var toProxy = coreObject.GetTOProxyDOL();
                if (toProxy == null)
                {
                    result.Output(messageType, $"C0030:0204 TOProxy {coreObject.GetFullName()} does not support service ITOProxy");
                }
                else
                {
                    // major and minor are filled by GetTOProxyVersion and shown in the message;
                    // any nonzero return code is reported as C0030:0209.
                    byte major = 0;
                    byte minor = 0;
                    if (toProxy.GetTOProxyVersion(ref major, ref minor) != 0)
                    {
                        result.Output(messageType, $"C0030:0209 TOProxy {coreObject.GetFullName()} is not the last version. Version is {major}.{minor}");
                    }
                    else
                    {
                        // get member of access path
                        var accessPath = toProxy.AccessPath;
                        // The access path stored in the proxy must still resolve to a member of
                        // the owning block; a renamed or deleted member that the proxy did not
                        // follow is reported as C0030:0205.
                        var member = owner.GetMember(accessPath);
                        if (member == null)
                        {
                            result.Output(messageType, $"C0030:0205 member {accessPath.ToString()} not found in block {owner.GetFullName()}");
                        }
                        else
                        {
                            // check if subtype is actual

                            // do not check if there are no touchpoints
                            if (toProxy.HasValidLibType())
                            {
                                var toProxySubtype = coreObject.GetSubType();
                                // The subtype prefix depends on the owner type: a code-block owner
                                // needs "FB." and a data-block owner needs "DB."; an owner of
                                // neither type goes straight to the member comparison.
                                if (owner.IsTypeOf(typeof(CodeBlockData)) && !toProxySubtype.StartsWith("FB."))
                                {
                                    result.Output(messageType, $"C0030:0206 TOProxy {coreObject.GetFullName()} subtype {toProxySubtype} of FBs must start with FB");
                                }
                                else if (owner.IsTypeOf(typeof(DataBlockData)) && !toProxySubtype.StartsWith("DB."))
                                {
                                    result.Output(messageType, $"C0030:0207 TOProxy {coreObject.GetFullName()} subtype {toProxySubtype} of DBs must start with DB");
                                }
                                else
                                {
                                    var memberSubtype = member.GetSubType(owner.GetBlock());    // do not use .GetSubTypeIec as type chain may be incorrect
                                    // Both subtypes are compared without their three-character
                                    // prefix, so a proxy subtype "DB.X" and a member subtype
                                    // "FB.X" match because the remainder "X" is equal in both.
                                    if (memberSubtype.Substring(3) != toProxySubtype.Substring(3))
                                    {
                                        result.Output(messageType, $"C0030:0208 TOProxy {coreObject.GetFullName()} subtype {toProxySubtype} does not match member {accessPath} subtype {memberSubtype}");
                                    }
                                    else
                                    {
                                        ok = true;
                                    }
                                }
                            }
                            else
                            {
                                // leave ok to to be true if there is no touchpoint to be connected
                                ok = true;
                            }
                        }
                    }
                }
            }
            result.Output(MessageType.Info, $"C0030:0202 done checking TOProxy {coreObject.GetFullName()}");
            return ok;
        }
    }
}
