/*
 * Takes a member and returns the IMember that ReloadMember gives back for it.
 */
namespace Siemens.Welrator.Lang.BlockInterface.MemberStructureData
{
    internal interface IMemberStructureDataHelper
    {
        Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember ReloadMember(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member);
    }
}
