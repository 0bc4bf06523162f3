/*
 * Builds simple-access idents for tags, either straight from a tag object or by name. A by-name
 * request reuses an ident the repository already holds; if no tag has the name it builds a
 * placeholder of undefined type, and otherwise it derives the attributes from the tag.
 * CreateSimpleAccessInternal adjusts the type and bit size for the access modifier, clears the
 * lowest ident-state bit and sets error flags for unsupported modifiers or out-of-range addresses,
 * then lets the unit service revalidate the state. An ident built with a cross-reference location
 * gets a persistent ref id and records that location; one built without gets a temporary ref id.
 * Every newly built ident is announced through AnnounceIdentCreation before it is returned.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Types.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory
{
    #region ISimpleTagIdentFactory

    internal sealed partial class SimpleTagAccessIdentFactoryImpl : ISimpleTagIdentFactory
    {
        #region Instance

        /// <summary>
        /// Every member works through m_RequiredServices, so a null argument is rejected here
        /// rather than failing later on first use.
        /// </summary>
        internal SimpleTagAccessIdentFactoryImpl(IRequiredServicesForSimpleTagCreation requiredServices)
        {
            if (requiredServices == null)
            {
                throw new ArgumentNullException("requiredServices");
            }
            m_RequiredServices = requiredServices;
        }

        #endregion

        #region ISimpleTagIdentFactory

        /// <summary>
        /// Takes the range and absolute offset from the tag's extracted attributes, applies no
        /// simple-access modifier, and sets FailSafe from the safety subsystem before validation
        /// runs in CreateSimpleAccessInternal.
        /// </summary>
        public ISimpleAccess CreateSimpleAccessByTag(CrossRefLocation? xrefLocation, IImTag imTag, AccessModifier modifier)
        {
            SimpleAttributesStruct simAccAttr = m_RequiredServices.TagDataExtractor.ExtractFrom(imTag);
            simAccAttr.BaseAttributes.FailSafe = m_RequiredServices.SafetySubsystem.IsSafetyTag(imTag);
            return CreateSimpleAccessInternal(xrefLocation, simAccAttr.Range, simAccAttr.BaseAttributes.AbsOffset, SimpleAccessModifier.NONE, modifier, simAccAttr);
        }

        public ISimpleAccess CreateSimpleAccess(CrossRefLocation? xrefLocation, string name, SimpleAccessModifier simpleAccessModifier, AccessModifier accessModifier)
        {
            // Tries to reuse an ident first; the second argument is true exactly when the request
            // carries no cross-reference location.
            Maybe<ISimpleAccess> maybeFoundSimAcc = m_RequiredServices.IdentRepository.FindSimpleAccessByName(name, !xrefLocation.HasValue, simpleAccessModifier, accessModifier, true);
            if (maybeFoundSimAcc.Instance != null)
            {
                // A reused ident with a location first reloads its external link, but only if it
                // implements IIdentPrivate, and then records the location; without a location it
                // only gets another reference.
                if (xrefLocation.HasValue)
                {
                    (maybeFoundSimAcc.Instance as IIdentPrivate)?.ReloadLink_ToExternalObject();
                    maybeFoundSimAcc.Instance.AddLocation(xrefLocation.Value);
                }
                else
                {
                    maybeFoundSimAcc.Instance.AddReference();
                }
                return maybeFoundSimAcc.Instance;
            }
            // No ident matched, so the name is resolved as a tag; a null result means no tag has
            // this name.
            IImTag imTag_StructureTagMember = m_RequiredServices.TagRepository.FindTagByName(name);
            if (imTag_StructureTagMember == null)
            {
                // Unknown name: builds a placeholder with undefined type, DB scope, zero address
                // and bit size, no range and DateTime.MinValue, marked REFERENCED. This path runs
                // no range or unit validation.
                if (xrefLocation.HasValue)
                {
                    int newRefId_TempSimAcc_CrossRef = m_RequiredServices.PersRefIdProvider.GetNewRefId();
                    TempIdentData tempIdentData = IdentModelDataProvider.CreateTempIdentData(name, OperandScope.DB, newRefId_TempSimAcc_CrossRef, false, 0);
                    TempOperandData tempOperandData = IdentModelDataProvider.CreateTempOperandData(ImTypeFactory.CreateUndefType(), null, 0, tempIdentData);
                    TempStorageData tempStorageData = IdentModelDataProvider.CreateTempStorageData(ParentSpecificStatement.NONE, false, tempOperandData);
                    TempSimaticStorageData tempWelratorStorageData = IdentModelDataProvider.CreateTempSimaticStorageData(0, null, Section.NONE, ParameterArea.NONE, accessModifier, null, false, false, Accessibility.VISIBLE_IN_PARENT, tempStorageData);
                    TempSimpleAccessData tempSimpleAccessData_CrossRef = IdentModelDataProvider.CreateTempSimpleAccessData(OperandRange.NONE, DateTime.MinValue, simpleAccessModifier, null, tempWelratorStorageData);
                    tempSimpleAccessData_CrossRef.XRefLocationsEnumerable = new List<CrossRefLocation>
                    {
                        xrefLocation.Value
                    };
                    // Stores the same persistent id that the ident data already holds, and adds
                    // the state, on the outer data object before it is wrapped.
                    tempSimpleAccessData_CrossRef.RefId = newRefId_TempSimAcc_CrossRef;
                    tempSimpleAccessData_CrossRef.IdentState = IdentStates.REFERENCED;
                    return CreateSimpleTagAccess_FromExistingData(tempSimpleAccessData_CrossRef);
                }
                else
                {
                    // Without a location the id comes from the temporary provider and the object
                    // is built and announced right here instead of through
                    // CreateSimpleTagAccess_FromExistingData.
                    int newRefId_TempSimAcc = m_RequiredServices.TempRefIdProvider.GetNewRefId();
                    TempIdentData tempIdentData = IdentModelDataProvider.CreateTempIdentData(name, OperandScope.DB, newRefId_TempSimAcc, false, 0);
                    TempOperandData tempOperandData = IdentModelDataProvider.CreateTempOperandData(ImTypeFactory.CreateUndefType(), null, 0, tempIdentData);
                    TempStorageData storageData = IdentModelDataProvider.CreateTempStorageData(ParentSpecificStatement.NONE, false, tempOperandData);
                    TempSimaticStorageData welratorStorageData = IdentModelDataProvider.CreateTempSimaticStorageData(0, null, Section.NONE, ParameterArea.NONE, accessModifier, null, false, false, Accessibility.VISIBLE_IN_PARENT, storageData);
                    SimpleAccess simpleAccessInfoProvider_WithoutCrossRef = new SimpleAccess(IdentModelDataProvider.CreateTempSimpleAccessData(OperandRange.NONE, DateTime.MinValue, simpleAccessModifier, null, welratorStorageData))
                    {
                        IdentState = IdentStates.REFERENCED
                    };
                    m_RequiredServices.AnnounceIdentCreation(simpleAccessInfoProvider_WithoutCrossRef);
                    return simpleAccessInfoProvider_WithoutCrossRef;
                }
            }
            // Found tag: its attributes are extracted and marked fail-safe the same way as in
            // CreateSimpleAccessByTag.
            SimpleAttributesStruct simAccAttr = m_RequiredServices.TagDataExtractor.ExtractFrom(imTag_StructureTagMember);
            simAccAttr.BaseAttributes.FailSafe = m_RequiredServices.SafetySubsystem.IsSafetyTag(imTag_StructureTagMember);
            // When both a simple-access modifier and an access modifier are given, AND with -2
            // clears only bit 0 of the state, and the invalid-width flag is then added.
            if (!(simpleAccessModifier == SimpleAccessModifier.NONE) && !(accessModifier == AccessModifier.NONE))
            {
                int removeSimpleAccess = -2;
                simAccAttr.BaseAttributes.IdentState &= (IdentStates)removeSimpleAccess;
                int addSimpleAccess = unchecked((int)IdentStates.SIMPLE_ACCESS_INVALID_WIDTH);
                simAccAttr.BaseAttributes.IdentState |= (IdentStates)addSimpleAccess;
            }

            // A peripheral modifier stays valid only if the helper accepts the tag's range for the
            // width of its type class and the tag features support that width; otherwise the state
            // gets the same bit-0 clear and invalid-width flag.
            OperandWidth width = imTag_StructureTagMember.TypeAndBitsize.TypeClass.TypeToWidth();
            if (simpleAccessModifier == SimpleAccessModifier.PERIPHERAL && (!IdentManagerInternalHelper.CheckForValidPeripheryModifier(simAccAttr.Range, width) || !m_RequiredServices.TagFeatures.SupportsWidth(width)))
            {
                int removePeripheral = -2;
                simAccAttr.BaseAttributes.IdentState &= (IdentStates)removePeripheral;
                int addPeripheral = unchecked((int)IdentStates.SIMPLE_ACCESS_INVALID_WIDTH);
                simAccAttr.BaseAttributes.IdentState |= (IdentStates)addPeripheral;
            }
            // The tag's own range and absolute offset are passed on together with the caller's
            // modifiers, so all further validation happens in one place.
            return CreateSimpleAccessInternal(xrefLocation, simAccAttr.Range, simAccAttr.BaseAttributes.AbsOffset, simpleAccessModifier, accessModifier, simAccAttr);
        }

        /// <summary>
        /// The order matters: the type is recalculated first, then the bit size, then the modifier
        /// flags, then the range check that depends on the bit size, and the unit validation comes
        /// last, so that it sees every flag set before it.
        /// </summary>
        public ISimpleAccess CreateSimpleAccessInternal(CrossRefLocation? xrefLocation, OperandRange range, uint address, SimpleAccessModifier simAccModifier, AccessModifier accModifier, SimpleAttributesStruct simAccAttr)
        {
            TypeClass type = simAccAttr.BaseAttributes.SwType.TypeClass;
            // RecalculateType may rewrite type through ref. The modifier counts as usable only if
            // it returns true, the original type is a simple data type, and at most one of the two
            // modifiers is set.
            bool recalculateWithModifier = IdentManagerInternalHelper.RecalculateType(ref type, accModifier) && IdentManagerInternalHelper.IsSimpleDataType(simAccAttr.BaseAttributes.SwType.TypeClass) && (accModifier == AccessModifier.NONE || simAccModifier == SimpleAccessModifier.NONE);
            // When the modifier changed the type, the bit size follows the new type so the range
            // check below uses the width that is actually accessed.
            if (type != simAccAttr.BaseAttributes.SwType.TypeClass)
            {
                simAccAttr.BaseAttributes.BitSize = type.TypeToBitsize();
            }
            // With any access modifier, SwType is replaced by the recalculated type even when the
            // modifier is flagged as invalid.
            if (!(accModifier == AccessModifier.NONE))
            {
                // Bit 0 is cleared when the tag features lack access-modifier support or the
                // recalculation failed; the flag added after that depends on which of the two
                // caused it.
                if (!m_RequiredServices.TagFeatures.SupportsAccessModifiers || !recalculateWithModifier)
                {
                    int removeSimpleAccess = -2;
                    simAccAttr.BaseAttributes.IdentState &= (IdentStates)removeSimpleAccess;
                    if (recalculateWithModifier)
                    {
                        // Reached only when the recalculation succeeded, so here missing feature
                        // support was the cause.
                        const int addSimpleAccess = 1073741824;
                        simAccAttr.BaseAttributes.IdentState |= (IdentStates)addSimpleAccess;
                    }
                    else
                    {
                        const int addSimpleAccess = 65536; // IdentStates.SIMPLE_ACCESS_INVALID_ADDRESS
                        simAccAttr.BaseAttributes.IdentState |= (IdentStates)addSimpleAccess;
                    }
                }
                simAccAttr.BaseAttributes.SwType = ImTypeFactory.CreateImTypeFromOperandType(type);
            }
            // Checks the range and address against the MDD tag info and the bit size, which may
            // already have been adjusted above.
            if (IdentManagerInternalHelper.EamtzOutOfRange(range, address, m_RequiredServices.GetMddTagInfo(), simAccAttr.BaseAttributes.BitSize))
            {
                int removeSimpleAccess = -2;
                simAccAttr.BaseAttributes.IdentState &= (IdentStates)removeSimpleAccess;
                const int addSimpleAccess = 16384; // IdentStates.SIMPLE_ACCESS_OUT_OF_RANGE
                simAccAttr.BaseAttributes.IdentState |= (IdentStates)addSimpleAccess;
            }
            // The unit service returns the final state for the tag's BL object, building on the
            // flags set above.
            IBLTag blTag = IdentManagerStaticHelper.GetBLTag(simAccAttr.BaseAttributes.CoreObject);
            simAccAttr.BaseAttributes.IdentState = m_RequiredServices.UnitService.ValidateUnitAccess(blTag, simAccAttr.BaseAttributes.IdentState);

            // A cross-referenced ident takes a persistent id, starts its location list with this
            // one location and gets the final state on its data before it is wrapped and
            // announced.
            if (xrefLocation.HasValue)
            {
                int newRefId_TempSimAcc_CrossRef = m_RequiredServices.PersRefIdProvider.GetNewRefId();
                TempSimpleAccessData tempSimpleAccessData_CrossRef = GetSimpleAccessData(simAccAttr, newRefId_TempSimAcc_CrossRef, address, range, accModifier, simAccModifier);
                tempSimpleAccessData_CrossRef.XRefLocationsEnumerable = new List<CrossRefLocation>
                {
                    xrefLocation.Value
                };
                tempSimpleAccessData_CrossRef.IdentState = simAccAttr.BaseAttributes.IdentState;
                return CreateSimpleTagAccess_FromExistingData(tempSimpleAccessData_CrossRef);
            }
            else
            {
                // This builds the same data chain as GetSimpleAccessData, with a temporary id;
                // here the final state is set on the SimpleAccess object rather than on the data.
                int newRefId_TempSimAcc = m_RequiredServices.TempRefIdProvider.GetNewRefId();
                TempIdentData tempIdentData = IdentModelDataProvider.CreateTempIdentData(simAccAttr.BaseAttributes.Name, OperandScope.DB, newRefId_TempSimAcc, simAccAttr.BaseAttributes.FailSafe, 0);
                TempOperandData tempOperandData = IdentModelDataProvider.CreateTempOperandData(simAccAttr.BaseAttributes.SwType, null, simAccAttr.BaseAttributes.BitSize, tempIdentData);
                TempStorageData storageData = IdentModelDataProvider.CreateTempStorageData(simAccAttr.BaseAttributes.ParentSpecificStatement, false, tempOperandData);
                TempSimaticStorageData welratorStorageData = IdentModelDataProvider.CreateTempSimaticStorageData(address, null, Section.NONE, IdentManagerInternalHelper.SimpleAccessRange2ParameterArea(range), accModifier, null, false, simAccAttr.IsReadOnly, simAccAttr.BaseAttributes.Accessibility, storageData);
                TempSimpleAccessData tempSimpleAccessData = IdentModelDataProvider.CreateTempSimpleAccessData(range, simAccAttr.ModifiedTime, simAccModifier, simAccAttr.BaseAttributes.CoreObject, welratorStorageData);
                
                SimpleAccess simpleAccess = new SimpleAccess(tempSimpleAccessData)
                {
                    IdentState = simAccAttr.BaseAttributes.IdentState
                };
                m_RequiredServices.AnnounceIdentCreation(simpleAccess);
                return simpleAccess;
            }
        }

        /// <summary>
        /// Only wraps and announces; callers must already have set the ref id, locations and state
        /// on the data, because nothing here fills them in.
        /// </summary>
        public ISimpleAccess CreateSimpleTagAccess_FromExistingData(TempSimpleAccessData tempSimpleAccessData)
        {
            SimpleAccess access = new SimpleAccess(tempSimpleAccessData);
            m_RequiredServices.AnnounceIdentCreation(access);
            return access;
        }

        /// <summary>
        /// Nests ident, operand, storage, Simatic storage and simple-access data in that order,
        /// always with DB scope, and maps the range to a parameter area through the helper.
        /// </summary>
        private static TempSimpleAccessData GetSimpleAccessData(SimpleAttributesStruct simAccAttr, int refId, uint address, OperandRange range, AccessModifier accModifier, SimpleAccessModifier simAccModifier)
        {
            TempIdentData tempIdentData = IdentModelDataProvider.CreateTempIdentData(simAccAttr.BaseAttributes.Name, OperandScope.DB, refId, simAccAttr.BaseAttributes.FailSafe, 0);
            TempOperandData tempOperandData = IdentModelDataProvider.CreateTempOperandData(simAccAttr.BaseAttributes.SwType, null, simAccAttr.BaseAttributes.BitSize, tempIdentData);
            TempStorageData tempStorageData = IdentModelDataProvider.CreateTempStorageData(simAccAttr.BaseAttributes.ParentSpecificStatement, false, tempOperandData);
            TempSimaticStorageData tempWelratorStorageData = IdentModelDataProvider.CreateTempSimaticStorageData(address, null, Section.NONE, IdentManagerInternalHelper.SimpleAccessRange2ParameterArea(range), accModifier, null, false, simAccAttr.IsReadOnly, simAccAttr.BaseAttributes.Accessibility, tempStorageData);
            return IdentModelDataProvider.CreateTempSimpleAccessData(range, simAccAttr.ModifiedTime, simAccModifier, simAccAttr.BaseAttributes.CoreObject, tempWelratorStorageData);
        }
        #endregion

        #region Fields

        /// <summary>
        /// Injected once by the constructor and never null afterwards.
        /// </summary>
        private readonly IRequiredServicesForSimpleTagCreation m_RequiredServices;

        #endregion
    }

    #endregion
}
