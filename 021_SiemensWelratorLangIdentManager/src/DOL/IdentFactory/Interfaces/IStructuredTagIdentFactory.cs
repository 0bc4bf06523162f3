/*
 * Builds structured tag accesses in three ways: from a tag and a structure path, through a
 * WithoutTagOrUdt variant, or as an ident object assembled from temporary stored data, access
 * objects and a data type block. Apart from CreateStructuredTagAccess, which returns the public
 * IIdent view, every member returns the internal IStructuredTagAccess type. Unlike the other
 * factory contracts, this one carries no BoundaryInterface attribute.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces
{
    using DOL.DependencyAbstraction.Tag.Interfaces;
    using DOLExternal.Ident;
    using Siemens.Automation.ObjectFrame.DOLExternal;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;


    /// <summary>
    /// Creates idents that evtalin tag through a structure path.
    /// </summary>
    internal interface IStructuredTagIdentFactory
    {
        IIdent CreateStructuredTagAccess(CrossRefLocation? xrefLocation, IImTag tag);

        DOLInternal.Ident.IStructuredTagAccess CreateStructuredTagAccessInternal(
            CrossRefLocation? xrefLocation, 
            IImTag blTag,
            DOLExternal.Factory.PathElement[] structurePath,
            AccessModifier modifier,
            SimpleAccessModifier simpleAccModifier);

        /// <summary>
        /// Besides the tag and path, this overload takes the data type object, the ident state and
        /// the access result. A caller that already holds them passes them in directly. Its
        /// parameter order differs from the overload above, with both modifiers placed second.
        /// </summary>
        DOLInternal.Ident.IStructuredTagAccess CreateStructuredTagAccessInternal(
            CrossRefLocation? xrefLocation,
            AccessModifier modifier,
            SimpleAccessModifier simpleAccModifier,
            Siemens.Automation.ObjectFrame.ICoreObject dataTypeObject,
            IImTag blTag,
            DOLExternal.Factory.PathElement[] structurePath,
            IdentStates identState,
            AccessResult accessResult);

        /// <summary>
        /// Takes exactly the same parameters, in the same order, as the first
        /// CreateStructuredTagAccessInternal overload.
        /// </summary>
        DOLInternal.Ident.IStructuredTagAccess CreateStructuredTagAccessWithoutTagOrUdt(
            CrossRefLocation? xrefLocation, 
            IImTag blTag,
            DOLExternal.Factory.PathElement[] structurePath,
            AccessModifier modifier,
            SimpleAccessModifier simpleAccessModifier);

        /// <summary>
        /// The access objects and data type block are supplied by the caller rather than derived
        /// from the tag access data inside this signature.
        /// </summary>
        DOLInternal.Ident.IStructuredTagAccess CreateStructuredTagAccessIdentObject(bool persistentIdent, 
            SimpleAccessModifier simpleAccModifier,
            IdentStates identState,
            DACPrivate.DataAbstraction.TempStructuredTagAccessData tagAccessData,
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IAccessObject[] accessObjArray,
            DOL.IdentBl.DataTypeBlock dataTypeBlock);

    }
}
