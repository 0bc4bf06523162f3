/*
 * Declares how named value type idents and named value idents are obtained, each in two ways. One
 * is find-or-create from a cross-reference location, which may be null, plus lookup data. The
 * other builds the ident from a temporary data-abstraction record, with a flag choosing whether
 * the ident is persistent. The attribute binds the contract to NamedValueIdentsFactoryImpl.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces
{
    using DOLExternal.Ident;
    using DOLExternal.Factory;
    using DOL.Tools;
    using Siemens.Automation.ObjectFrame.DOLExternal;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;


    [BoundaryInterface(typeof(NamedValueIdentsFactoryImpl))]
    internal interface INamedValueIdentsFactory
    {
        INamedValueTypeIdent FindOrCreateNamedValueTypeIdent(CrossRefLocation? xRefLocation, INamedValueType namedValueType);

        INamedValueTypeIdent CreateNamedValueTypeIdentFromExistingData(bool createPersistentIdent, DACPrivate.DataAbstraction.TempNamedValueTypeIdentData tempNamedValueTypeIdentData);    

        INamedValueIdent FindOrCreateNamedValueIdent(CrossRefLocation? xRefLocation, PathElement[] nvtStructurePath, string namedValue, OperandScope scope);
        
        INamedValueIdent CreateNamedValueIdentFromExistingData(bool createPersistentIdent, DACPrivate.DataAbstraction.TempNamedValueConstantData namedValueIdentData);
    }

}
