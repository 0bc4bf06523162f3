/*
 * Private view over a block's members that is also a member container: it exposes the block
 * declaration, the globally changeable properties and a type-data display-string provider, creates
 * data views, finds members by id, and tracks a view version and a change count.
 */
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface
{
    internal interface IMemberViewPrivate : IMemberViewInternal, IMemberContainerPrivate
    {
        IDeclaration BlockDeclaration { get; }

        MemberProperty GlobalChangeableProperties { get; }

        ITypeDataDisplayStringProvider TypeDataDisplayStringProvider { get; }

        MemberDataView CreateDataViewPrivate(ViewElements viewElements = ViewElements.None);

        Member FindPrivate(MemberID memberID);

        bool CanShow(ViewElements elements);

        ushort GetViewVersion();

        bool UpdateChangeCount();
    }
}
