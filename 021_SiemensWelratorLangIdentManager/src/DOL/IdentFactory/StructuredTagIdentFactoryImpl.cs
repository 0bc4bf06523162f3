/*
 * Builds structured tag access idents, meaning accesses to members below a global tag, and reuses
 * a matching ident when the repository already holds one. A new ident is built in stages. The data
 * block interface lookup and the access modifier checks come first. Next come the data type block
 * ident and the gathered access data. Last, CreateStructuredTagAccessIdentObject runs the range
 * and periphery checks, assigns the ref id, announces the ident and registers internal references
 * to it. Each stage adds IdentStates flags. CreateStructuredTagAccessWithoutTagOrUdt is a shorter
 * route for tags whose data type is unknown, and it skips the interface lookup.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.MC7plus;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory
{
	internal sealed class StructuredTagIdentFactoryImpl : IStructuredTagIdentFactory
	{
		/// <summary>
		/// This is the class's only state. Every creation stage draws the repository, the id
		/// providers, the target info and the other factories from it.
		/// </summary>
		private readonly IRequiredServicesForStructuredTagCreation m_RequiredServices;

		/// <summary>
		/// Standard ident constructor, connects ident with corresponding services
		/// </summary>
		internal StructuredTagIdentFactoryImpl(IRequiredServicesForStructuredTagCreation requiredServices)
		{
			// Rejecting null here means later stages can dereference the service bundle without
			// checks.
			if (requiredServices == null) throw new ArgumentNullException("requiredServices");
			m_RequiredServices = requiredServices;

		}

		#region IStructuredTagIdentFactory members

		public IIdent CreateStructuredTagAccess(CrossRefLocation? xrefLocation, IImTag imTag)
		{
			// The same structure path serves both the repository lookup and, on a miss, the
			// building of the new ident, so both see identical elements.
			var path =
				imTag.GetAccessPath().CreateStructurePathFromAccessPath(xrefLocation,
					m_RequiredServices.ConstantIdentFactory().CreateConstant,
					m_RequiredServices.ParseConstants);

			// The lookup uses global scope and no modifiers. The fourth argument is true exactly
			// when no cross-reference location is given.
			var maybeIdent = m_RequiredServices.IdentRepository.FindIdentByStructurePath(
				path, OperandScope.Global, AccessModifier.None, xrefLocation == null, SimpleAccessModifier.None);

			var ident = maybeIdent.Instance;
			// On a miss the full path, still including its first element, goes to the overload
			// that strips that element itself.
			if (ident == null)
			{
				return CreateStructuredTagAccessInternal(xrefLocation, imTag.GetRootTag, path,
					AccessModifier.None, SimpleAccessModifier.None);
			}

			// A found ident is reused rather than duplicated. With a location it records that
			// location; without one it only counts another reference.
			if (xrefLocation != null)
				ident.AddLocation(xrefLocation.Value);
			else
				ident.AddReference();
			return ident;
		}

		public IStructuredTagAccess CreateStructuredTagAccessInternal(CrossRefLocation? xrefLocation, IImTag imTag,
			PathElement[] structurePath, AccessModifier modifier, SimpleAccessModifier simpleAccModifier)
		{
			// These defaults stand when the tag's data type has no storage object; in that case
			// only Unknown_DataType is reported.
			var accessResult = new AccessResult(AccessLookupResult.FullPathFound);
			var identState = IdentStates.None;

			// The interface lookup below works on the path without its first element. For example,
			// a path of [block, x] becomes [x].
			var structurePathWithoutDataBlockName = structurePath.RemoveFirstPathElement();

			var dataBlockCO = imTag.DataType?.StorageObject;

			if (dataBlockCO != null)
			{
				// Anything that is not an IIECPLObject makes the cast yield null, and that is
				// treated as fatal.
				var dataBlock = ((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(dataBlockCO) as IIECPLObject;
				if (dataBlock == null) throw new IdentManagerException("dataBlock = null");

				var modifierIsValid = true;

				var identRepository = m_RequiredServices.IdentRepository;

				// The callback lets the conversion turn ref ids found in path elements into idents
				// from the repository.
				var lookupInformation = structurePathWithoutDataBlockName.ConvertPathElementToAccessPath(false,
					refId => identRepository.ByRefId(refId).Instance);

				accessResult = dataBlock.BlockInterfaceLookup(lookupInformation.AccessPath,
					lookupInformation.IndicesToCheck);

				// Check of array slice validity inside the access path
				if (accessResult.State != AccessLookupResult.FullPathFound &&
					accessResult.State != AccessLookupResult.FirstPathElementMissing && modifier != AccessModifier.None)
				{
					// Validity is judged against the array operand type of the member the lookup
					// stopped at, using the target's capabilities.
					var structuredTagType = TypeDataUtilities.GetArrayOperandType(accessResult.Member.TypeData);
					var targetInfo = m_RequiredServices.TargetInfo;
					modifierIsValid =
						AccessModifierInfo.FromAccessModifier(modifier).GetIsValid(targetInfo, structuredTagType);
				}

				// Check access modifier
				if (accessResult.State == AccessLookupResult.FullPathFound ||
					accessResult.State == AccessLookupResult.FirstPathElementMissing)
				{
					// A path made of the block name alone has nothing to check here.
					if (structurePath.Length > 1)
					{
						if (structurePathWithoutDataBlockName.Length == 1)
						{
							// With a single member below the block, the helper may rewrite both
							// the path and the modifier in place. If a modifier remains but the
							// path ends up empty, no ident is created and the caller gets null.
							IdentManagerInternalHelper.CheckAccessModifier(dataBlock, ref structurePathWithoutDataBlockName, ref modifier, structurePath);
							if (modifier != AccessModifier.None && structurePathWithoutDataBlockName.Length == 0)
							{
								return null;
							}
						}
						else
						{
							// For longer paths the helper returns an updated lookup result, path,
							// modifier and validity, and all four replace the local values.
							var accessResultWithUpdates = IdentManagerInternalHelper.CheckAccessModifier(dataBlock,
								refId => identRepository.ByRefId(refId).Instance,
								structurePathWithoutDataBlockName, modifier, modifierIsValid);
							accessResult = accessResultWithUpdates.Result;
							structurePathWithoutDataBlockName = accessResultWithUpdates.StructurePath;
							modifier = accessResultWithUpdates.Modifier;
							modifierIsValid = accessResultWithUpdates.ModifierIsValid;
						}
					}
				}

				if (simpleAccModifier != SimpleAccessModifier.None && modifier != AccessModifier.None)
				{
					// Combining a simple access modifier with a structured access modifier sets
					// two error flags together.
					identState |= (IdentStates.CheckError_ModifierPeriphRangeErrorTIA | IdentStates.CheckError_IllegalCombination);
				}

				if (modifier != AccessModifier.None && m_RequiredServices.TargetInfo.IsClassicPLC)
				{
					// This is an assignment, not an OR. On a classic target any flags set earlier,
					// including those just above, are discarded.
					identState = IdentStates.CheckError_StandardAndStructuredAccessNotAllowedOnClassicTarget;
				}
				else if (modifierIsValid == false)
				{
					identState |= IdentStates.CheckError_IllegalCombination;
				}
			}
			else
			{
				// unknown data type, e.g. type not found
				identState = IdentStates.Unknown_DataType;
			}

			return CreateStructuredTagAccessInternal(xrefLocation, modifier, simpleAccModifier, 
				dataBlockCO, imTag, structurePathWithoutDataBlockName, identState, accessResult);
		}

		public IStructuredTagAccess CreateStructuredTagAccessInternal(CrossRefLocation? xrefLocation, AccessModifier modifier, SimpleAccessModifier simpleAccModifier,
			Automation.ObjectFrame.ICoreObject dataTypeObject, IImTag blTag, PathElement[] structurePath, IdentStates identState, AccessResult accessResult)
		{
			var dataTypeFactory = m_RequiredServices.BlockIdentFactory;
			// A cross-reference for the data type block is derived only when the tag access itself
			// has a location. Both branches name the block after the tag's data type.
			var dataTypeBlock = (xrefLocation != null
				? dataTypeFactory.CreateDataTypeBlock(xrefLocation.Value.StructuredTagCrossRefToDataTypeCrossRef(),
					blTag.DataType.DisplayName, dataTypeObject) as DataTypeBlock
				: dataTypeFactory.CreateDataTypeBlock(null, blTag.DataType.DisplayName, dataTypeObject) as DataTypeBlock);

			if (dataTypeBlock == null)
				throw new IdentManagerException("Could not get or create IDataTypeBlock ident");

			// A data type block that is not Valid passes its state on to the access.
			if (dataTypeBlock.IdentState != IdentStates.Valid)
				identState |= dataTypeBlock.IdentState;

			var tagSpecificError = blTag.IsTagValid();
			if (tagSpecificError != IdentStates.None)
				identState |= tagSpecificError;

			// In the tuple, Item1 is the temporary access data, Item2 the access objects and Item3
			// the merged states, which replace the local state.
			var getStructuredTagAccessInfo = GetStructuredTagAccessData(blTag, dataTypeBlock, structurePath, modifier, simpleAccModifier, xrefLocation, identState, accessResult);
			var tmpTagAccessData = getStructuredTagAccessInfo.Item1;
			identState = getStructuredTagAccessInfo.Item3;
			var accessObjArray = getStructuredTagAccessInfo.Item2;

			return CreateStructuredTagAccessIdentObject(xrefLocation != null, simpleAccModifier, identState, tmpTagAccessData, accessObjArray, dataTypeBlock);
		}

		public IStructuredTagAccess CreateStructuredTagAccessIdentObject(bool persistentIdent, SimpleAccessModifier simpleAccModifier, IdentStates identState,
			TempStructuredTagAccessData tagAccessData, IAccessObject[] accessObjArray, DataTypeBlock dataTypeBlock)
		{
			// The final checks are skipped once an illegal combination or an unknown data type is
			// flagged. The path without a tag or UDT always passes Unknown_DataType, so it never
			// reaches them.
			if ((identState & (IdentStates.CheckError_IllegalCombination | IdentStates.Unknown_DataType)) == 0)
			{
				identState |= tagAccessData.SwType.CheckForValidType();
				// An out-of-range access clears the Valid bit and sets the range error in its
				// place.
				if (IdentManagerInternalHelper.EamtzOutOfRange(tagAccessData.Range, tagAccessData.AbsOffset, m_RequiredServices.GetMddTagInfo(), tagAccessData.BitSize))
					identState = (identState & ~IdentStates.Valid) | IdentStates.CheckError_StandardTagOutsideOfExtendedModifierRange;

				// Only the Periph modifier is checked. The bit size is converted to an access
				// width for the check.
				if (simpleAccModifier == SimpleAccessModifier.Periph &&
					!IdentManagerInternalHelper.CheckForValidPeripheryModifier(m_RequiredServices.TargetInfo.IsClassicPLC, tagAccessData.Range,
						IIECPLTypeSystemExtensions.BitsizeToWidth(tagAccessData.BitSize)))
				{
					identState = (identState & ~IdentStates.Valid) | IdentStates.CheckError_ModifierPeriphRangeErrorTIA;
				}
			}


			IStructuredTagAccess structuredTagAccess;
			var announce = m_RequiredServices.AnnounceIdentCreation;
			if (persistentIdent)
			{
				// A persistent ident gets a fresh persistent ref id, which replaces the temporary
				// one assigned in GetStructuredTagAccessData. Non-persistent idents keep the
				// temporary id.
				tagAccessData.RefId = m_RequiredServices.PersRefIdProvider.GetNewRefId();
				tagAccessData.IdentState = identState;

				structuredTagAccess = new StructuredTagAccess(tagAccessData);
				((StructuredTagAccess)structuredTagAccess).AccessObjects = accessObjArray.SetSimaticStorageIdentForAccessObjects(structuredTagAccess);

				// The ident is announced only after its ref id, state and access objects are set.
				announce((IIdentPrivate)structuredTagAccess);
			}
			else
			{
				structuredTagAccess = new StructuredTagAccess(tagAccessData) { IdentState = identState };
				((StructuredTagAccess)structuredTagAccess).AccessObjects = accessObjArray.SetSimaticStorageIdentForAccessObjects(structuredTagAccess);
				((StructuredTagAccess)structuredTagAccess).IdentState = identState;

				announce((IIdentPrivate)structuredTagAccess);
			}

			// The back references must follow ref id assignment, because index idents and the data
			// type block store the final ref id.
			foreach (var indexIdent in ((StructuredTagAccess)structuredTagAccess).GetIndexIdents().Cast<IdentBl.Ident>())
			{
				indexIdent.AddInternalReference(structuredTagAccess.RefId);
			}
			dataTypeBlock?.AddInternalReference(structuredTagAccess.RefId);

			return structuredTagAccess;
		}

		private Tuple<TempStructuredTagAccessData, IAccessObject[], IdentStates> GetStructuredTagAccessData(IImTag imTag,
			IDataTypeBlock dataTypeBlock, PathElement[] structurePath, AccessModifier modifier, SimpleAccessModifier simpleAccModifier,
			CrossRefLocation? xrefLocation, IdentStates identState, AccessResult accessResult)
		{
			var tagData = m_RequiredServices.TagDataExtractor.ExtractFrom(imTag);
			// The safety subsystem's verdict overwrites whatever FailSafe value the extractor
			// produced.
			tagData.BaseAttributes.FailSafe = m_RequiredServices.SafetySubsystem.IsSafetyTag(imTag);

			// Keeping the incoming flags means the factory's returned states are ORed on top of
			// them instead of replacing them.
			var identStateBackup = identState;
			var tempBlockAccessDataWithStates = m_RequiredServices.InterfaceIdentFactory.FillUpGlobalAccessData((TypeOperand)dataTypeBlock, structurePath,
				modifier, identState, accessResult, ParameterArea.STANDARD, false);
			var tmpStructTagData = tempBlockAccessDataWithStates.Item1;
			identState = identStateBackup | tempBlockAccessDataWithStates.Item2;
			// The tag-level unit check runs first. The member-level check runs only when the tag
			// check found no violation.
			identState = m_RequiredServices.UnitService.ValidateUnitAccess(imTag?.BlTag as Siemens.Automation.DomainServices.IBLTag, identState);
			if (!m_RequiredServices.UnitService.ContainsUnitAccessViolation(identState))
			{
				identState = m_RequiredServices.UnitService.ValidateUnitAccess(accessResult.Member, identState);
			}
			var accessObjArray = tempBlockAccessDataWithStates.Item3;

			tmpStructTagData.RefId = m_RequiredServices.TempRefIdProvider.GetNewRefId();
			identState = identState.CleanUpIdentState();
			// uint.MaxValue marks an unknown offset and is left untouched. Otherwise the member's
			// relative offset becomes absolute: a tag at 100 with a member at 16 yields 116.
			if (tmpStructTagData.AbsOffset != uint.MaxValue) tmpStructTagData.AbsOffset = tagData.BaseAttributes.AbsOffset + tmpStructTagData.AbsOffset;

			tmpStructTagData.IsByteBool = false;
			// Access objects for the tag itself are added only when the tag has a name.
			if (!string.IsNullOrEmpty(tagData.BaseAttributes.Name))
				accessObjArray = m_RequiredServices.InterfaceIdentFactory.CreateAccessObjects(tagData, accessObjArray);

			var tmpLocalAccessData = IdentModelDataProvider.CreateTempSimpleAccessData(tagData.Range, tagData.ModifiedTime, simpleAccModifier, tagData.BaseAttributes.CoreObject,
				tmpStructTagData.TmpSimaticStorageData);

			// Without a data type block the stored data type ref id is 0.
			var tmpStructuredTagAccessData = IdentModelDataProvider.CreateTempStructuredTagAccessData(
				dataTypeBlock != null ? dataTypeBlock.RefId : 0, tmpLocalAccessData);

			tmpStructuredTagAccessData.Failsafe = tagData.BaseAttributes.FailSafe;

			// Only one location is stored, the one this access was created for.
			if (xrefLocation != null)
				tmpStructuredTagAccessData.XRefLocationsEnumerable = new List<CrossRefLocation> { xrefLocation.Value };

			return new Tuple<TempStructuredTagAccessData, IAccessObject[], IdentStates>(tmpStructuredTagAccessData, accessObjArray, identState);
		}

		public IStructuredTagAccess CreateStructuredTagAccessWithoutTagOrUdt(CrossRefLocation? xrefLocation, IImTag imTag,
			PathElement[] structurePath, AccessModifier modifier, SimpleAccessModifier simpleAccessModifier)
		{
			if (structurePath.Length > 1)
			{
				// For paths longer than one element, slice accesses inside the path are resolved
				// first, which may change both the path and the modifier.
				var sliceResolution = new StructuredPath(structurePath).ResolveSliceAccess_InsidePath(modifier);
				structurePath = sliceResolution.Item2.Elements;
				modifier = sliceResolution.Item3;
			}

			var getStructuredTagAccessInfo = GetStructuredTagAccessData(imTag, null, structurePath, modifier, simpleAccessModifier, xrefLocation,
				IdentStates.Unknown_DataType, new AccessResult(AccessLookupResult.FullPathFound));
			var tmpTagAccessData = getStructuredTagAccessInfo.Item1;
			var accessObjArray = getStructuredTagAccessInfo.Item2;

			// When there is exactly one more access object than path elements and the first two
			// share a name, the first one is dropped. For example, names T, T, a with a
			// two-element path become T, a.
			if (structurePath.Length == accessObjArray.Length - 1 && accessObjArray.Length > 1 &&
				accessObjArray[0].Name.Equals(accessObjArray[1].Name))
			{
				var accessObjects = accessObjArray.ToList();
				accessObjects.RemoveAt(0);
				accessObjArray = accessObjects.ToArray();
			}

			// There is no data type block, so no block reference is registered and the range
			// checks are skipped.
			return CreateStructuredTagAccessIdentObject(xrefLocation != null, simpleAccessModifier, IdentStates.Unknown_DataType, tmpTagAccessData, accessObjArray, null);
		}
		#endregion
	}
}
