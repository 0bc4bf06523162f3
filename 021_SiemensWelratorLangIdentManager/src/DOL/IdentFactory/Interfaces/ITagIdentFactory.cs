/*
 * Contract of the tag ident factory, bound by its attribute to TagIdentFactory. It creates tag
 * idents from a tag or from a name with an access modifier. It creates simple accesses either from
 * a tag and structure path or from an IEC address. It also offers the same FindOrCreateTag
 * signature as ISimpleTagIdentFactory.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces
{
    using DOL.DependencyAbstraction.Tag;
    using DOL.DependencyAbstraction.Tag.Interfaces;
    using DOL.IdentBl;
    using DOL.Tools;
    using DOLExternal.Ident;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame.DOLExternal;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;


    [BoundaryInterface(typeof(TagIdentFactory))]
    internal interface ITagIdentFactory
    {
        StructuredTagLookUpResult FindOrCreateTag(IecplTagAddress iecplTagAddress, TypeClass expectedType, bool createTag, out IdentStates identState, bool forceMatchingType = false);

        IIdent CreateTagIdent(CrossRefLocation? xrefLocation, IBLTag tag);

        IIdent CreateTagIdent(CrossRefLocation? xrefLocation, string name, AccessModifier modifier);

        ISimpleAccess CreateSimpleAccessInternal(CrossRefLocation? xrefLocation,
            IImTag blTag,
            DOLExternal.Factory.PathElement[] structurePath,
            AccessModifier modifier,
            SimpleAccessModifier simpleAccessModifier);

        ISimpleAccess CreateSimpleAccess(CrossRefLocation? xrefLocation,
            IecplTagAddress iecplTagAddress,
            SimpleAccessModifier modifier,
            TypeClass expectedType,
            bool createTag,
            bool forceMatchingType);

        /// <summary>
        /// Argument order differs from CreateSimpleAccess: here createTag comes before expectedType
        /// and forceMatchingType is optional, so check positional calls against this overload.
        /// </summary>
        ISimpleAccess CreateSimpleAccessInternal(CrossRefLocation? xrefLocation,
            IecplTagAddress iecplTagAddress,
            SimpleAccessModifier simpleAccessModifier,
            AccessModifier modifier,
            bool createTag,
            TypeClass expectedType,
            bool forceMatchingType = false);
    }
}
