/*
 * Lists the instance data blocks that a single-instance call from the caller could use. With a
 * callee, its own instance DBs are taken; otherwise the required library type is resolved to its
 * single visible part. The controller target of the caller is then queried for data blocks whose
 * source type and number match that block. Results are named plainly, or with namespace
 * information and sorted by display name when the caller belongs to a non-default software unit.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
	/// <summary>
	/// Defines which instances are found for single instance calls.
	/// </summary>
	internal class SingleInstanceCollector : InstanceCollector
	{
		public SingleInstanceCollector(ICoreObject caller, ICoreObject callee, ICoreObject requiredType)
			: base(caller, callee, requiredType)
		{
		}

		public override IEnumerable<ISelectableInstance> FindInstances()
		{
			ISplSwUnitCodeElement brivobexSwUnitCodeElement = CoreExtensionFacade.Instance.GetUnitService<ISplSwUnitCodeElement>(Caller);
			ISplSwUnit brivobexSwUnit = brivobexSwUnitCodeElement?.Unit;

			// A caller in a non-default software unit gets namespace-aware entries sorted by
			// display name; callers in the default unit or in no unit get plain names in source
			// order.
			if (brivobexSwUnit != null && !brivobexSwUnit.IsDefaultUnit)
			{
				return FindAllInstanceDBs(true).OrderBy(a => a.DisplayName);
			}

			return FindAllInstanceDBs(false);
		}

		/// <summary>
		/// If you change the method, you may have to change FindAllInstances()
		/// of <see cref="Siemens.Welrator.PlcLanguages.TypeEditorFrame.Services.LibraryInstanceCollector"/>, too!
		/// </summary>
		/// <returns>the found instanceDBs</returns>
		private IEnumerable<ISelectableInstance> FindAllInstanceDBs(bool supportsNamespace)
		{
			// FindAllInstanceDBs is an iterator, so none of this runs until the result is
			// enumerated.
			if (Callee != null)
			{
				var instanceDbs = Callee.GetIECPLObject().InstanceDBs;
				foreach (var instanceDb in instanceDbs)
				{
					yield return GetSelectableInstance(instanceDb, supportsNamespace);
				}
			}
			else if (RequiredType != null)
			{
				ICoreObject typeData = null;
				using (var linkedObjects = RequiredType.GetLinkedObjects(LibraryTypeData.VisibleParts))
				{
					// Zero or several linked parts leave typeData null, and then nothing is
					// returned.
					if (linkedObjects.Count == 1)
					{
						typeData = linkedObjects[0];
					}
				}
				if (typeData != null)
				{
					var callerBlockLogic = (IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(Caller) as IIECPLObject);
					var calleeBlockLogic = (IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(typeData) as IIECPLObject);
					// The placeholders are the controller target's type name, the type block's
					// block type and its number, so a type block numbered 5 matches data blocks
					// whose OfNumber is 5 and whose OfType is that same block type.
					string query = string.Format("USING Siemens.Automation.ObjectFrame USING Siemens.Automation.DomainModel USING Siemens.Welrator.Lang.Model.Blocks USING Siemens.Welrator.Lang.Model.Idents SELECT dataBlock.OBJECTS FROM OBJECTS({0}) target, target->SWObjectsBelongingToMe<DataBlockData,TechnologicalDataBlockData> dataBlock WHERE dataBlock.IGeneralDataBlockSourceData.OfType = Enum(BlockType.{1}) AND dataBlock.IGeneralDataBlockSourceData.OfNumber = {2}", callerBlockLogic.ControllerTarget.GetObjectType().FullName, calleeBlockLogic.Blocktype.ToString(), calleeBlockLogic.Number);
					var root = callerBlockLogic.ControllerTarget.Context.CreateQuery(query);
					ICoreObject[] param = { callerBlockLogic.ControllerTarget };
					// The using block disposes the query enumerator both after a full pass and
					// when the caller stops enumerating early.
					using (IQueryEnumerator enumerator = callerBlockLogic.ControllerTarget.Context.GetQueryEnumerator(root, param))
					{
						foreach (ICoreObject obj in enumerator)
						{
							var block = (IIECPLObject)IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(obj);
							yield return GetSelectableInstance(block, supportsNamespace);
						}
					}
				}
			}
		}

		private ISelectableInstance GetSelectableInstance(IIECPLObject block, bool supportsNamespace)
		{
			// Without namespace support only the block name is kept; with it, a block lacking
			// namespace information gets an empty namespace next to its name.
			if (!supportsNamespace)
			{
				return new SelectableSimpleInstance(block.Name);
			}
			INamespaceEntity namespaceInfo = block.GetService<INamespaceEntity>();
			if (namespaceInfo == null)
			{
				return new SelectableSingleInstance(string.Empty, block.Name);
			}
			else
			{
				return new SelectableSingleInstance(namespaceInfo);
			}
		}
	}
}
