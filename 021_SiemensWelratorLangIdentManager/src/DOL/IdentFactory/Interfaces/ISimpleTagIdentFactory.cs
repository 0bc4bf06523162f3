/*
 * Creates simple access idents in several ways: by name, from temporary stored data, from a raw
 * operand range and address with attribute data, or from an existing tag. It also looks up, or
 * creates, the tag behind an IEC address for an expected type. The attribute binds the contract to
 * SimpleTagIdentFactory.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces
{
    using System; 
    using DOL.DependencyAbstraction.Tag;
    using DOL.DependencyAbstraction.Tag.Interfaces;
    using DOL.IdentBl; 
    using DOL.Tools;
    using DOLExternal.Ident;
    using Siemens.Automation.ObjectFrame.DOLExternal;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;


    [BoundaryInterface(typeof(SimpleTagIdentFactory))]
    internal interface ISimpleTagIdentFactory
    {
        /// <summary>
        /// identState is an out parameter, so it is assigned on every normal return;
        /// forceMatchingType is false when omitted.
        /// </summary>
        StructuredTagLookUpResult FindOrCreateTag(IecplTagAddress iecplTagAddress, TypeClass expectedType, bool createTag, out IdentStates identState, bool forceMatchingType = false);

        ISimpleAccess CreateSimpleAccess(CrossRefLocation? xrefLocation, string name, SimpleAccessModifier simpleAccessModifier, AccessModifier accessModifier);

        ISimpleAccess CreateSimpleTagAccess_FromExistingData(DACPrivate.DataAbstraction.TempSimpleAccessData tempSimpleAccessData);

        ISimpleAccess CreateSimpleAccessInternal(CrossRefLocation? xrefLocation,
            OperandRange range,
            UInt32 address,
            SimpleAccessModifier simAccModifier,
            AccessModifier accModifier,
            SimpleAttributesStruct simAccAttr);

        ISimpleAccess CreateSimpleAccessByTag(CrossRefLocation? xrefLocation,
            IImTag tag, 
            AccessModifier modifier);
    }
}
