/*
 * Wraps a declaration, a member view or a member into member-structure data, each limited by an
 * MsdViewElements selection. Declarations and views yield the view interface, while members yield
 * IMemberStructureData.
 */
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.MemberStructureData
{
    internal interface IMemberStructureDataFactory
    {
        IMemberStructureDataView Wrap(IDeclaration declaration, MsdViewElements msdViewElements);
        IMemberStructureDataView Wrap(IMemberView view, MsdViewElements msdViewElements);
        IMemberStructureData Wrap(IMember member, MsdViewElements msdViewElements);
    }
}
