/*
 * Works on a member path held as parallel arrays, with one member id and one index array per
 * level. GetParentMemberPath steps up to the parent, clearing the last level's indices before it
 * drops the level itself. CreateHierarchyObject wraps a path as a PlainHierarchyObject for
 * cross-reference data.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.XRef;
using Siemens.Automation.Utilities;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.XRef.Services;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.Lang.CrossReference.Services.IndexInformation;
using Siemens.Welrator.Lang.CrossReference.Services.IndexReference;

namespace Siemens.Welrator.Lang.CrossReference.Utilities
{
	class XRefParentMemberHelper
	{
		public static void GetParentMemberPath(ref uint[] memberPath, ref int[][] indices)
		{
			int[][] newIndices;
			// Example: path [3, 5] with indices [null, [2]] becomes [3, 5] with [null, null]; a
			// second call gives [3] with [null]. Both branches build new arrays, so the arrays the
			// caller passed in are not modified.
			if (indices[indices.Length - 1] == null ||
				indices[indices.Length - 1].Length == 0)
			{
				int newLength = memberPath.Length - 1;

				uint[] newArray = new uint[newLength];
				Array.Copy(memberPath, newArray, newLength);
				memberPath = newArray;

				newIndices = new int[newLength][];
				Array.Copy(indices, newIndices, newLength);
			}
			else
			{
				int length = indices.Length;
				newIndices = new int[length][];
				Array.Copy(indices, newIndices, length);
				newIndices[length - 1] = null;
			}

			indices = newIndices;
		}

		public static IXRefHierarchyObject CreateHierarchyObject(IXRefHierarchyObject element, uint[] memberPath, int[][] indices)
		{
			if (memberPath.Length != 0)
			{
				// An empty RefSign list is passed, so the encoded index reference carries no
				// reference signs.
				var indexReference = IndexReferenceConverter.ToBinary(indices, new List<IecplXRefSupportUtil.RefSign>());

				var memberPathBinary = LocationConverter.ToBinaryMemberIdPath(new ArrayOfUInt(memberPath));

				return new PlainHierarchyObject(element.GetXRefObjectType(), element.GetScopeObject(), element.GetPrimaryObject(),
					memberPathBinary, Binary.Empty, Binary.Empty, indexReference);
			}
			// An empty path stands for the primary object itself, so its object type is looked up
			// again rather than taken from element, and every binary part is empty.
			return new PlainHierarchyObject((XRefObjectType)IecplXRefSupportUtil.GetSupportedXRefObjectType(element.GetPrimaryObject()), element.GetScopeObject(), element.GetPrimaryObject(),
				Binary.Empty, Binary.Empty, Binary.Empty, Binary.Empty);
		}
	}
}
