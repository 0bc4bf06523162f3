/*
 * Maps a member section to the block interface section used when creating cover driver members,
 * with a special layout for FCOver1v6Outbound members.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.BL.CoverGeneration
{
    internal class MemberSectionToBlockSectionMap : IMemberSectionToBlockSectionMap
    {
        public Section MapForCreation(MemberSection memberSection, MemberTypeEnum memberTypeEnum)
        {
            
            // For FCOver1v6Outbound, Outputs stays Outputs and every other section, InDB included,
            // becomes InOut.
            if (memberTypeEnum == MemberTypeEnum.FCOver1v6Outbound)
            {
                if (memberSection == MemberSection.Outputs)
                {
                    return Section.Outputs;
                }
                else
                {
                    return Section.InOut;
                }
            }
            // Clearing the InDB flag before the direct cast means both enums must share the
            // remaining flag values.
            memberSection &= ~MemberSection.InDB;
            return (Section)memberSection;
        }
    }
}
