/*
 * Maps a member section, together with its member type, to a block-interface Section for use when
 * members are created.
 */
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.BL.CoverGeneration
{
    internal interface IMemberSectionToBlockSectionMap
    {
        Section MapForCreation(MemberSection memberSection, MemberTypeEnum memberTypeEnum);
    }
}
