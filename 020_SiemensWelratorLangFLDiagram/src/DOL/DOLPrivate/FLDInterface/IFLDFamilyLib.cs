/*
 * Looks up the IFLDFamily for a FamilyType through a single Get method.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    internal interface IFLDFamilyLib
    {
        IFLDFamily Get(FamilyType family);
    }
}
