/*
 * A node in the type info reference graph, identified by its RID and linked to the nodes it
 * references and the nodes that refer to it. Its weight only ever rises, and each rise spreads to
 * its referrers.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator
{
	internal class TypeInfoNode
	{
		private int m_Weight;

	    internal uint Rid { get; private set; }

	    internal int Weight
	    {
	        get
	        {
	            return m_Weight;
	        }
	        set
	        {
				// Only if new value is greater than actual weight the weight should be applied.
				if (value <= m_Weight) return;

	            m_Weight = value;
	            // Each referrer is raised to one more than this node. For example, a leaf set to 1
	            // lifts its referrer to 2, and that referrer's referrer to 3.
	            foreach (TypeInfoNode typeInfoNode in Referrer.Values)
	            {
	                typeInfoNode.Weight = m_Weight + 1;
	            }
	        }
	    }

		internal Dictionary<uint, TypeInfoNode> References = new Dictionary<uint, TypeInfoNode>();

		internal Dictionary<uint, TypeInfoNode> Referrer = new Dictionary<uint, TypeInfoNode>();

		public TypeInfoNode(uint rid)
		{
			Rid = rid;
		}

	}
}
