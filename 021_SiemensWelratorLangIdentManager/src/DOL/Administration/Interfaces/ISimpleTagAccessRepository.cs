/*
 * Declares lookups that each return one simple access wrapped in Maybe. A simple access can be
 * found by tag address, by name with a temp flag, or by linked tag.
 */
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using CrossRefLocation = Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces {
    interface ISimpleTagAccessRepository {
        /// <summary>
        /// xrefLocation is nullable, so an address lookup can run without a cross reference
        /// location, and expectedTypeMustMatch goes with expectedType.
        /// </summary>
        Maybe<ISimpleAccess> FindSimpleAccess( CrossRefLocation? xrefLocation, IecplTagAddress address,
            SimpleAccessModifier simpleAccessModifier, AccessModifier modifier,
            TypeClass expectedType, bool expectedTypeMustMatch );

        Maybe<ISimpleAccess> FindSimpleAccessByName( string name, bool isTemp );

        /// <summary>
        /// The longer name overload adds simple and plain access modifiers and a quotes flag to the
        /// name and temp flag of the short one.
        /// </summary>
        Maybe<ISimpleAccess> FindSimpleAccessByName( string name, bool isTemp,
            SimpleAccessModifier simpleAccessModifier, AccessModifier accessModifier,
            bool quotes );

        Maybe<ISimpleAccess> FindSimpleAccessByLinkedTag( IImTag linkedTag, AccessModifier accessModifier,
            SimpleAccessModifier simpleAccessModifier );
    }
}
