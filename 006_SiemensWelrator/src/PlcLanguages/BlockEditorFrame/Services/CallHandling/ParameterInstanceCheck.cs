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
    /// parameter instance checks.
    /// </summary>
    internal class ParameterInstanceCheck : InstanceCheck
    {
        /// <summary>
        /// c'Tor. Currently using the same parameters as the base class uses.
        /// </summary>
        /// <param name="caller"></param>
        /// <param name="callee"></param>
        /// <param name="requiredType"></param>
        /// <param name="blockService"></param>
        /// <param name="plcLibraryService"></param>
        public ParameterInstanceCheck(ICoreObject caller, ICoreObject callee,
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
            // On failure, Check4ValidMembername has already set message, so it is returned
            // unchanged.
            if (!Check4ValidMembername(instancename, out message))
            {
                return InstanceCheckResult.Error;
            }

            IBlock blockHandling = (IBlock)IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(Caller);

            //try to LookupMember in external area
            MemberLocator dol = new MemberLocator(blockHandling.ControllerTarget, blockHandling);
            IAccessLookupResult nameLookupResult = dol.FindMember(instancename);
            // Any lookup result other than Found allows a new instance. Only a found member can
            // conflict.
            if (nameLookupResult.Result != AccessLookupResult.Found)
            {
                //new instance is ok
                return InstanceCheckResult.NewInstance;
            }
            // Here only an InOut member can be reused. A static member with this name is rejected,
            // which is the reverse of MultiInstanceCheck.
            IMember member = nameLookupResult.Member;
            //there is a name conflict in external area
            if (member.Section == Section.InOut)
            {
                ICoreObject memberType = member.TypeData.GetExternalType();
                // Kinds other than the three instance kinds have no case. They fall out of the
                // switch and reach the final error.
                switch (member.TypeData.Kind)
                {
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
                    // An instance DB member is tested with CheckMultiFBSFB rather than
                    // CheckDataType.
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
                }
            }
            // This is reached for a member outside InOut and for an InOut member of an unhandled
            // kind. Unlike the other errors, this message passes a null argument array instead of
            // true.
            message = new InstanceCheckMessage("BL_NOT_A_VALID_MULTI_INSTANCE", (object[])null);
            return InstanceCheckResult.Error;
        }
    }
}
