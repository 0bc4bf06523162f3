/*
 * Reference selector that prefers the node's tree reference whenever the node, its tree reference
 * and that reference's FLD reference all exist. Otherwise it indexes the vector's reference list
 * and returns null for a negative or out-of-range index.
 */
using Siemens.Welrator.Lang.FLD.TextLad.Internal.TreeNode;
using DOLInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector
{
	internal class ReferenceSelectorTreeRefFirst : IReferenceSelectorStrategy
	{
		#region IReferenceSelectorStrategy Members

		public DOLPrivate.FLDInterface.IFLDReference GetReference(int number, FldPartsVector fldParts)
		{
			if (fldParts == null)
				return null;

			if (fldParts.Node == null || fldParts.Node.TreeReference == null || fldParts.Node.TreeReference.FLDRef == null)
			{
				if (fldParts.ReferenceList != null && number >= 0 && fldParts.ReferenceList.Count > number)
					return fldParts.ReferenceList[number];
				return null;
			}
			else
			{
				return fldParts.Node.TreeReference.FLDRef;
			} // else
		}

		#endregion
	}
}
