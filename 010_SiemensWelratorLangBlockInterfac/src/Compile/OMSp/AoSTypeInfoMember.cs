/*
 * Adds a member type whose offset information ignores the inherited memory layout and always
 * reports zero byte offsets with the Consistent accessibility value.
 */
using Siemens.Automation.OMSPlus.Managed;
using IMember = Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp
{   
    class AoSTypeInfoMember : StructMember
    {
        public AoSTypeInfoMember(IMember member, TargetInfo targetInfo) : base(member, targetInfo) {}

        protected override PlainStructure.Member.OffsetInfo OffsetInfo
        {
            get
            {
                // Both offsets are fixed at zero whatever position the wrapped member has in its
                // layout.
                return new PlainStructure.Member.OffsetInfo(0, 0, Automation.OMSPlus.Managed.PLMEvtalinbility.Consistent); 
            }
        }
    }
}
