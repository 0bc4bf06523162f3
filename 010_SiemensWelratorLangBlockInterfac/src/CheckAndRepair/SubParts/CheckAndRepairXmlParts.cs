using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.SubParts
{
	internal class CheckAndRepairXmlParts : ICheckAndRepairXmlParts
	{
		private ICheckAndRepairSubPartsServiceProvider CheckAndRepairSubPartsServiceProvider { get; }
		private bool Result { get; set; }
	    private IMemberExtensionWrapper MemberExtensionWrapper => CheckAndRepairSubPartsServiceProvider.MemberExtensionWrapperInstance;
	    private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper => CheckAndRepairSubPartsServiceProvider.CoreObjectExtensionWrapper;

        internal CheckAndRepairXmlParts(ICheckAndRepairSubPartsServiceProvider checkAndRepairSubPartsServiceProvider)
		{
		    CheckAndRepairSubPartsServiceProvider = checkAndRepairSubPartsServiceProvider ?? throw new ArgumentNullException("checkAndRepairSubPartsServiceProvider");
		}

		/// <summary>
		/// Returns the collected parts in bottom-up order together with the overall result. An
		/// instance DB yields an empty list and true, so later steps get nothing to check.
		/// </summary>
		public Tuple<IList<IXmlStructuralPartBase>, bool> CollectParts(IDeclaration declaration, bool repair, IConsistencyLogger logger)
		{
			var ret = new List<IXmlStructuralPartBase>();
			// Reset on every call because the recursive collection only ever sets it to false,
			// when a line has no child part at all.
			Result = true;

			if (declaration.IsInstanceDB)
			{
				return new Tuple<IList<IXmlStructuralPartBase>, bool>(ret, Result);
			}

			// Collection always starts at the storage root. The recursion below adds the children
			// of each part before the part itself.
			var part = declaration.StorageManager.Root.StorageRootPart;
			ret.AddRange(CollectParts(declaration, part, repair, logger));

			return new Tuple<IList<IXmlStructuralPartBase>, bool>(ret, Result);
		}

		/// <summary>
		///     Build up a list of the partsToCheck from all VirtualParts which are included in certain Lines. Besides the Base
		///     part of a Block some Lines can reference VirtualParts if the TypeData is valid and not elementary. First the
		///     rootPart is
		///     collected, then we check all lines of a certain part by using the recursive method parts.AddRange(
		///     CollectParts(childrenPart)) this function returns a list of all elements in the correct order (from bottom to top)
		///     We need to start from the bottom to check first the lowest virtualParts and ascent up to back fill the counters if
		///     there are any errors
		/// </summary>
		/// <param name="declaration"></param>
		/// <param name="part"></param>
		/// <param name="repair"></param>
		/// <param name="logger"></param>
		/// <returns></returns>
		private IList<IXmlStructuralPartBase> CollectParts(IDeclaration declaration, IXmlStructuralPartBase part,
			bool repair, IConsistencyLogger logger)
		{
			var parts = new List<IXmlStructuralPartBase>();
			foreach (var line in part.LineCollection)
			{
				// The Contains check keeps a child part that several lines share from being
				// collected and checked twice.
				if (!parts.Contains(line.ChildrenPart) && LineHasChildrenPartToCheck(declaration, line, repair, logger))
				{
					parts.AddRange(CollectParts(declaration, line.ChildrenPart, repair, logger));
				}
			}

			// The part goes in after all of its children, so the list runs from the deepest parts
			// up to the root. Counters are then checked bottom-up.
			parts.Add(part);
			return parts;
		}

		/// <summary>
		/// Decides whether the child part of a line must be walked. Elementary, external and
		/// invalid types never have one. A missing child part is logged and clears Result.
		/// </summary>
		private bool LineHasChildrenPartToCheck(IDeclaration declaration, ILine line, bool repair, IConsistencyLogger logger)
		{
			var typeData = line.TypeData;
			if (MemberExtensionWrapper.IsElementary(typeData) || typeData.IsExternalType || !typeData.IsValid)
			{
				return false;
			}

			var childrenPart = line.ChildrenPart;
			if (childrenPart != null)
			{
				var storageManager = declaration.StorageManager;
				var rootPart = storageManager.Root.StorageRootPart;
				// A struct line whose child part is still virtual is missing its stored part.
				// Library roots and instance DBs are not repaired here.
				if (childrenPart.IsVirtual && typeData.OperandType == Types.DOLExternal.TypeSystem.TypeClass.TC_STRUCT && !rootPart.IsFromLib && !declaration.IsInstanceDB)
				{
					logger.LogMissingXmlPart(line.Name, typeData.DisplayName, true);
					if (repair)
					{
						// The new part takes the place of the virtual one under the line's RefId
						// in the root part.
						childrenPart.PartCoreObject = CheckAndRepairSubPartsServiceProvider.XmlPartFactoryInstance.CreatePart(storageManager, Lang.Model.Structures.InterfacePartKind.S, false);
						CoreObjectExtensionWrapper.SetPartAt(rootPart.PartCoreObject, ((IXmlPartLine)line).RefId, childrenPart.PartCoreObject, false);
						// For this block family the time stamps are updated as well, so the change
						// counts as an external type change.
						if (declaration.BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.B_UDFB)
						{
							((IDeclarationBuilder)declaration).UpdateTimeStamps(DeclarationChanges.UpdateExternalType,
								ModelConstants.SectionUnknown, null, true);
						}

						// Rechecks the member's type against the new part. The offsets are then
						// reset because the layout has changed.
						var view = declaration.GetService(typeof(IMemberStructuralView)) as IMemberStructuralView;
						var member = view?.Find(line.MemberID);
						((IMemberPrivate)member)?.CheckType(false);

						((IBLBlockInterfaceInternal)declaration).ResetOffsets();

						// signal the hole tree was traversed and the line's child part was checked
						return true;
					}

					// When only checking, the virtual part is neither walked nor counted as a
					// failure here; the log entry is the result.
					return false;
				}

				// signal the child part's line tree has to be traversed
				// - non virtual part -> no traversal needed
				// - virtual part -> needs to be traversed
				return !childrenPart.IsVirtual || childrenPart.TotalMemberCount != 0;
			}

			logger.LogMissingXmlPart(line.Name, typeData.DisplayName, false);
			return (Result = false);
		}
	}
}
