using System;
using System.Collections.Generic;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// comparer for runtimegroup and treenode
    /// </summary>
    internal class FailsafeRuntimegroupComparer : IComparer<TreeNode>, IComparer<IFailsafeRuntimegroupLeaf>, IComparer<IFRuntimegroup>
    {
    /// <summary>
    /// compares two runtimegroups
    /// </summary>
    /// <param name="leftRuntimegroup">left runtimegroup</param>
    /// <param name="rigthRuntimegroup">rigth runtimegroup</param>
    /// <returns>int</returns>
    int IComparer<IFRuntimegroup>.Compare(IFRuntimegroup leftRuntimegroup, IFRuntimegroup rigthRuntimegroup)
    {
      // left null
      if (null == leftRuntimegroup)
      {
        // Null groups are rejected rather than ordered, so a sort over a list that holds a null
        // throws instead of placing it first.
        throw new ArgumentNullException("leftRuntimegroup");
      }

      // right null
      if (null == rigthRuntimegroup)
      {
        throw new ArgumentNullException("rigthRuntimegroup");
      }
      
      // compare runtimegroup ids
      return leftRuntimegroup.RuntimegroupID.CompareTo(rigthRuntimegroup.RuntimegroupID);
    }

		/// <summary>
		/// compares the names of the two treenodes
		/// </summary>
		/// <param name="leftTreeNode">the left treenode</param>
		/// <param name="rightTreeNode">the right treenode</param>
		/// <returns>-1, 0 or 1, which signifies whether the left value is less than, equal to or greater than the right value</returns>
		int IComparer<TreeNode>.Compare(TreeNode leftTreeNode, TreeNode rightTreeNode)
		{
			// leftTreeNode does not exist
			if (leftTreeNode == null)
			{
				// As with runtime groups, a null node throws instead of being sorted to one end.
				throw new ArgumentNullException("leftTreeNode");
			}

			// rightTreeNode does not exist
			if (rightTreeNode == null)
			{
				throw new ArgumentNullException("rightTreeNode");
			}
      
			// determine the more specific objects
			IFailsafeRuntimegroupLeaf leftObject = leftTreeNode.Tag as IFailsafeRuntimegroupLeaf;
			// Only nodes whose Tag is a runtime group leaf can be ordered; any other node stops
			// the sort with an exception.
			IFailsafeRuntimegroupLeaf rightObject = rightTreeNode.Tag as IFailsafeRuntimegroupLeaf;
      
			// if we have a null pointer
			if (leftObject == null || rightObject == null)
			{
				throw new InvalidOperationException("The left or the right treenode object does not have a correct Tag object.");
			}
      
			// Compare the two runtimegroup ids
			return leftObject.Runtimegroup.RuntimegroupID.CompareTo(rightObject.Runtimegroup.RuntimegroupID);
		}

    /// <summary>
    /// compares two runtimegroupleaf
    /// </summary>
    /// <param name="leafLeft">left leaf</param>
    /// <param name="leafRigth">right leaf</param>
    /// <returns>int</returns>
    int IComparer<IFailsafeRuntimegroupLeaf>.Compare(IFailsafeRuntimegroupLeaf leafLeft, IFailsafeRuntimegroupLeaf leafRigth)
    {
      // leaf null
      if (null == leafLeft)
      {
        // All three comparers order by runtime group id alone, so leaves, nodes and groups sharing
        // an id count as equal.
        throw new ArgumentNullException("leafLeft");
      }

      // rigth leaf null
      if (null == leafRigth)
      {
        throw new ArgumentNullException("leafRigth");
      }

      // compare the two runtimegroup ids
      return leafLeft.Runtimegroup.RuntimegroupID.CompareTo(leafRigth.Runtimegroup.RuntimegroupID);
    }
  }
}
