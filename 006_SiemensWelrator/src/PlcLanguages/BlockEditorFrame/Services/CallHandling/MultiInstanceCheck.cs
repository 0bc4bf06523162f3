using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.XrefCore.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
    /// <summary>
    /// Concrete implementation of <see cref="InstanceCheck"/> that performs the
    /// multi instance checks.
    /// </summary>
    internal class MultiInstanceCheck : InstanceCheck
    {
        /// <summary>
        /// c'Tor. Currently using the same parameters as the base class uses.
        /// </summary>
        /// <param name="caller"></param>
        /// <param name="callee"></param>
        /// <param name="requiredType"></param>
        /// <param name="blockService"></param>
        /// <param name="plcLibraryService"></param>
        public MultiInstanceCheck(ICoreObject caller, ICoreObject callee,
            ICoreObject requiredType, IBlockService blockService, VELVOTROLibraryService plcLibraryService)
            : base(caller, callee, requiredType, blockService, plcLibraryService)
        {
        }

        /// <summary>
        /// Implementation for <see cref="InstanceCheck.CheckInstanceName"/>.
        /// </summary>
        /// <param name="instancename"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public override InstanceCheckResult CheckInstanceName(string instancename, out InstanceCheckMessage message)
        {
            // The name syntax is checked before any lookup. On failure, Check4ValidMembername has
            // already set message.
            if (!Check4ValidMembername(instancename, out message))
            {
                return InstanceCheckResult.Error;
            }

            // The lookup runs against the calling block, so a conflict means the name is already
            // declared in the caller.
            IBlock blockHandling = (IBlock)IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(Caller);

            //try to LookupMember in external area
            MemberLocator dol = new MemberLocator(blockHandling.ControllerTarget, blockHandling);
            IAccessLookupResult nameLookupResult = dol.FindMember(instancename);
            // Any lookup result other than Found, not just a plain miss, allows a new instance.
            // Only a found member can cause a conflict.
            if (nameLookupResult.Result != AccessLookupResult.Found)
            {
                //new instance is ok
                return InstanceCheckResult.NewInstance;
            }
            // Only a static member can be reused as a multi instance. A match in any other section
            // is rejected by the else branch.
            IMember member = nameLookupResult.Member;
            //there is a name conflict in external area
            if (member.Section == Section.Static)
            {
                ICoreObject memberType = member.TypeData.GetExternalType();
                TypeDataKind typekind = member.TypeData.Kind;
                switch (typekind)
                {
                    // FB and SFB instances share one rule: the existing member is reused only if
                    // CheckDataType accepts its external type.
                    case TypeDataKind.INSTANCE_OF_FB:
                    case TypeDataKind.INSTANCE_OF_SFB:
                        //member is a fb or sfb
                        if (CheckDataType(memberType))
                        {
                            return InstanceCheckResult.ExistingInstance;
                        }
                        else
                        {
                            message = new InstanceCheckMessage("BL_WRONG_MULTI_INSTANCE", true);
                            return InstanceCheckResult.Error;
                        }
                    // An instance DB member is tested with CheckMultiFBSFB instead of
                    // CheckDataType, so the two instance forms are accepted by different rules.
                    case TypeDataKind.INSTANCE_DB:
                        //member is a db
                        if (CheckMultiFBSFB(memberType))
                        {
                            return InstanceCheckResult.ExistingInstance;
                        }
                        else
                        {
                            message = new InstanceCheckMessage("BL_WRONG_MULTI_INSTANCE", true);
                            return InstanceCheckResult.Error;
                        }
                    default:  //case UDTMember(or something else)-as long as there is no valid result:
                        message = new InstanceCheckMessage("BL_NOT_A_VALID_MULTI_INSTANCE", true);
                        return InstanceCheckResult.Error;
                }
            }
            else
            {
                //instancename is already used for something else
                message = new InstanceCheckMessage("BL_NOT_A_VALID_MULTI_INSTANCE", true);
                return InstanceCheckResult.Error;
            }
        }
    }
}
