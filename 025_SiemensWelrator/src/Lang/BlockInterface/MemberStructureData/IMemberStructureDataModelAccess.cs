/*
 * Converts in both directions between member-structure data and core objects: a member to its core
 * object, and a core object to a browsable.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockInterface.MemberStructureData
{
    public interface IMemberStructureDataModelAccess
    {
        ICoreObject ProvideCoreObject(IMemberStructureData memberStructureData);

        IMemberStructureDataBase ProvideBrowsable(ICoreObject coreObject);
    }
}
