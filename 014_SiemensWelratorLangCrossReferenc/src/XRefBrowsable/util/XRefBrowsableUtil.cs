/*
 * Helpers that turn cross-reference data about a tag member into browsables and paths.
 * GetTagMemberBrowsable resolves a member id path, with optional index information, to a
 * browsable. ConvertIdPath and ConvertIndexInformation decode the binary forms of the path and the
 * indices. GetParent shortens a path and its indices by one step, as the variable-index member
 * browsable does.
 */
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.XRef;
using Siemens.Automation.Utilities;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.XRef.Services;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.Lang.CrossReference.Services.IndexInformation;
using Siemens.Welrator.Lang.CrossReference.Services.IndexReference;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Lang.XRef.Utilities;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.BusinessLogic;


namespace Siemens.Welrator.Lang.CrossReference.XRefBrowsable.util
{
	class XRefBrowsableUtil
	{
		public static IBrowsable GetTagMemberBrowsable(ICoreObject tag, ArrayOfUInt memberIdPath, XRefIndexInformation indexInformation)
		{
			if (tag == null || memberIdPath == null)
			{
				return null;
			}

			IBLTag tagBusinessLogic = tag.AccessService<IBusinessLogicConnector>().GetBusinessLogic("Siemens.Automation.DomainServices.TagService") as IBLTag;
			if (tagBusinessLogic?.DataType == null)
			{
				return null;
			}

			var dataType = tagBusinessLogic.DataType.CoreObject;

			// Members with variable index information skip the member-view lookup and are wrapped
			// in a VariableTagMemberAccessXRefBrowsable; because this test follows the data type
			// check, such a tag without a data type still yields null.
			if (IecplXRefSupportUtil.HasVariableIndexInformation(indexInformation))
			{
				return new VariableTagMemberAccessXRefBrowsable(tag, memberIdPath, indexInformation);
			}

			var memberRootView = MemberViewUtils.CreateMemberDataView(dataType, ViewElements.All);
			if (memberRootView == null)
			{
				return null;
			}

			IMember member;
			if (IecplXRefSupportUtil.HasIndexInformation(indexInformation))
			{
				member = memberRootView.Find(new MemberID(memberIdPath.ToArray(), indexInformation.GetIndices()));
			}
			else
			{
				member = memberRootView.Find(new MemberID(memberIdPath.ToArray()));
			}

			var structureItem = member?.GetService<IStructureItem>();
			if (structureItem == null)
			{
				return null;
			}

			// The member found in the data type is mapped to the tag through its relative name
			// path. A member found in the type but not under the tag throws, while every earlier
			// miss returns null.
			var relativeNamePath = structureItem.GetNamePath();
			if (tag.GetService<IStructureRoot>().TryResolveRelativeNamePath(relativeNamePath, out IStructureItem tagMemberStructureItem))
			{
				return tagMemberStructureItem.GetService<IBrowsable>();
			}
			else
			{
				throw new System.InvalidOperationException("tag member not found");
			}
		}

		internal static void GetParent(ref ArrayOfUInt idPath, ref int[][] indexInformation)
		{
			// Indices are read at idPath.Count - 1, so when present they need an entry for each
			// path level. Example: path [1, 4, 7] with indices [null, null, [0]] first only clears
			// entry 2, in place; the next call gives [1, 4] with [null, null]. A null index array
			// only shortens the path.
			if (indexInformation == null || indexInformation.Length == 0 || 
				indexInformation[idPath.Count - 1] == null || indexInformation[idPath.Count - 1].Length == 0)
			{
				var newIdPathArray = new uint[idPath.Count - 1];
				for (int idx = 0; idx < idPath.Count - 1; ++idx)
				{
					newIdPathArray[idx] = idPath[idx];
				}
				idPath = new ArrayOfUInt(newIdPathArray);

				if (indexInformation != null && indexInformation.Length > 0)
				{
					var newIndexInformationArray = new int[indexInformation.Length - 1][];
					for (int idx = 0; idx < indexInformation.Length - 1; ++idx)
					{
						newIndexInformationArray[idx] = indexInformation[idx];
					}
					indexInformation = newIndexInformationArray;
				}
			}
			else
			{
				indexInformation[idPath.Count - 1] = null;
			}
		}

		public static XRefIndexInformation ConvertIndexInformation(Binary indexInformationBinary, uint[] idPath)
		{
			if (idPath == null)
			{
				throw new System.ArgumentNullException("idPath");
			}

			if (indexInformationBinary.IsEmpty)
			{
				// An empty binary gives null rather than empty index information.
				return null;
			}

			return IndexInformationConverter.ToArray(indexInformationBinary, idPath.Length);
		}

		public static uint[] ConvertIdPath(Binary subObject)
		{
			if (subObject.IsEmpty)
			{
				// An empty binary decodes to a path with no levels.
				return new uint[] { };
			}

			return LocationConverter.BinaryToMemberPath(subObject);
		}
	}
}
