/*
 * Maps the FLD objects held by an IFldPartsVector to their debug information counterparts. It
 * looks each one up by UId in the dictionaries of the net reached from the owning node through its
 * tree. The list properties are lazy iterators that skip objects with no matching entry, the
 * selector methods return a single match or null, and the Fld properties hand the vector's own
 * objects through unmapped. When the node has no tree or the tree has no net, every mapped list is
 * empty and every selector returns null.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.TreeWrapper
{	
    internal class DebugInformationFldPartsVectorBase
	{
        /// <summary>
        /// Source of the FLD objects; every mapped member reads from it on each call, so nothing is
        /// cached here.
        /// </summary>
        private IFldPartsVector m_FldPartsVector;
		private DebugInformationNodeBase m_DINode;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="fldPartsVector"></param>
        /// <param name="dINode"></param>
        public DebugInformationFldPartsVectorBase(IFldPartsVector fldPartsVector, DebugInformationNodeBase dINode)
        {
            if(fldPartsVector == null)
            {
                throw new ArgumentNullException("fldPartsVector");
            }
			if(dINode == null)
			{
				throw new ArgumentNullException("dINode");
			}
            m_FldPartsVector = fldPartsVector;
			m_DINode = dINode;
        }

		protected DebugInformationNetBase DebugInformationNet
		{
			get 
			{
				// The constructor rejects a null node, but the tree or its net can still be
				// missing; returning null here makes the lists below yield nothing.
				if(m_DINode != null && m_DINode.DebugInformationTree != null)
				{
					return m_DINode.DebugInformationTree.DebugInformationNet;
				}
				return null;
			}
		}

		public IEnumerable<int> UIds
		{
			get { return m_FldPartsVector.UIds; }
		}

		public IEnumerable<DebugInformationPartBase> PartList
		{
			get
			{
				// Because this is an iterator, the net is fetched when enumeration starts, not
				// when the property is read, so each new enumeration sees the tree as it is then.
				DebugInformationNetBase configurationNet = DebugInformationNet;
				if (configurationNet != null) 
				{
					foreach (IFLDPart currentPart in m_FldPartsVector.PartList)
					{
						DebugInformationPartBase item;

						// Null parts and parts whose UId has no debug entry are skipped, so the
						// result can be shorter than PartList: three parts with one unknown UId
						// yield two items.
						if (currentPart != null && configurationNet.DebugInformationParts.TryGetValue(currentPart.UId, out item))
						{
							yield return item;
						}
					}
				}
			}
		}

		public IEnumerable<DebugInformationWireBase> WireList
		{
			get
			{
				DebugInformationNetBase configurationNet = DebugInformationNet;
				if (configurationNet != null) 
				{
					foreach (IFLDWire currentWire in m_FldPartsVector.WireList)
					{
						DebugInformationWireBase item;

						if (currentWire != null && configurationNet.DebugInformationWires.TryGetValue(currentWire.UId, out item))
						{
							yield return item;
						}
					}
				}
			}
		}

		public IEnumerable<DebugInformationReferenceBase> ReferenceList
		{
			get
			{
				DebugInformationNetBase configurationNet = DebugInformationNet;
				if (configurationNet != null) 
				{
					foreach (IFLDReference currentReference in m_FldPartsVector.ReferenceList)
					{
						DebugInformationReferenceBase item;

						if (currentReference != null && configurationNet.DebugInformationReferences.TryGetValue(currentReference.UId, out item))
						{
							yield return item;
						}
					}
				}
			}
		}
		
		public IEnumerable<DebugInformationElementBase> Parts
		{
			get
			{
				DebugInformationNetBase configurationNet = DebugInformationNet;
				if (configurationNet != null) 
				{
					foreach (INetDebugInformationProvider currentPart in m_FldPartsVector.Parts)
					{
						// The checks run reference, then wire, then part, so an object
						// implementing several of these interfaces is handled by the first match.
						if (currentPart is IFLDReference)
						{
							DebugInformationReferenceBase item;
							// A reference is looked up among references first and, if absent,
							// among labels; an object found in neither is skipped.
							if (configurationNet.DebugInformationReferences.TryGetValue(currentPart.UId, out item))
							{
								yield return item;
							}
							else if (configurationNet.DebugInformationLabels.TryGetValue(currentPart.UId, out item))
							{
								yield return item;
							}
						}
						else if (currentPart is IFLDWire)
						{
							DebugInformationWireBase item;
							if (configurationNet.DebugInformationWires.TryGetValue(currentPart.UId, out item))
							{
								yield return item;
							}
						}
						else if (currentPart is IFLDPart)
						{
							DebugInformationPartBase item;
							if (configurationNet.DebugInformationParts.TryGetValue(currentPart.UId, out item))
							{
								yield return item;
							}
						}
						else
						{
							// Any other object, including a null entry, stops enumeration with
							// this exception after earlier items have already been yielded.
							throw new NotImplementedException("unknown object type");
						}
					}
				}
			}
		}

		public IEnumerable<IFLDPart> FldPartList
		{
			// Unlike PartList, these return the vector's FLD objects directly, nulls and unmapped
			// entries included.
			get { return m_FldPartsVector.PartList; }
		}
		public IEnumerable<IFLDReference> FldReferenceList
		{
			get { return m_FldPartsVector.ReferenceList; }
		}
		public IEnumerable<IFLDWire> FldWireList
		{
			get { return m_FldPartsVector.WireList; }
		}

        /// <summary>
        /// Returns null when the vector selects no part for the type, when no net is reachable, or
        /// when the UId is not registered, since TryGetValue leaves item null on a miss.
        /// </summary>
        public DebugInformationPartBase PartSelector(FldPartsVectorType type)
        {
			DebugInformationPartBase item = null;
			IFLDPart currentPart = m_FldPartsVector.PartSelector(type);

			DebugInformationNetBase configurationNet = DebugInformationNet;
			if (configurationNet != null && currentPart != null) 
			{
				configurationNet.DebugInformationParts.TryGetValue(currentPart.UId, out item);
			}

			return item;
        }

		/// <summary>
		/// Same lookup as PartSelector, made against the wire dictionary.
		/// </summary>
		public DebugInformationWireBase WireSelector(FldPartsVectorType type)
		{
			DebugInformationWireBase item = null;
			IFLDWire currentWire = m_FldPartsVector.WireSelector(type);

			DebugInformationNetBase configurationNet = DebugInformationNet;
			if (configurationNet != null && currentWire != null) 
			{
				configurationNet.DebugInformationWires.TryGetValue(currentWire.UId, out item);
			}

			return item;
		}
	}
}
