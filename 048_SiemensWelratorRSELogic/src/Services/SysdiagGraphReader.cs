/*
 * Deserializes a system diagnosis graph from an RDF stream through the ISdelForRse service and
 * turns it into a tree of INodeBaseInfo objects, then answers per-node questions such as channel
 * count, logical address, text list ids and device item type. Init must be called exactly once
 * before any graph is read, because it stores the deserializer that reading depends on. Each
 * successful read also rebuilds the list of vendor-specific diagnostic blocks from the graph's
 * text list infos, and GetVendorSpecificDiagnosticInformation later hands out that list. Most
 * per-node getters fall back to a fixed default when the node has no NodeBase.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.SystemDiagnosis.GraphDescription;
using Siemens.Welrator.SystemDiagnosis.Sdel.Interface.Graph;
using static Siemens.Welrator.Rse.RseHelper;

namespace Siemens.Welrator.Rse.Logic.Services
{
	/// <summary>
	/// The system diagnosis graph reader.
	/// </summary>
	public class SysdiagGraphReader : ISysDiagGraphReader
	{
		/// <summary>
		/// Deserializer taken from the service provider in Init; reading a graph uses it.
		/// </summary>
		private ISdelForRse m_sdelForRse;
		/// <summary>
		/// Guards against a second Init; it is never reset.
		/// </summary>
		private bool m_Initalised = false;
		/// <summary>
		/// Built from the most recently read graph; it stays null until a read returns a graph, and
		/// a read that yields no graph leaves the previous list in place.
		/// </summary>
		private List<VendorSpecificDiagnosticBlockInfo> m_ListVendorSpecificDiagnosticBlockInfo;

		/// <summary>Init the service.</summary>
		/// <param name="serviceProvider">Provider, to use.</param>
		public void Init(IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
			{
				throw new ArgumentNullException("serviceProvider");
			}

			// A second call throws, so the stored deserializer cannot be swapped after first use.
			if (m_Initalised)
			{
				throw new InvalidOperationException("Allready initalised.");
			}

			// The result is stored as returned; the cast throws InvalidCastException if the
			// provider returns an object of another type.
			m_sdelForRse = (ISdelForRse)serviceProvider.GetService(typeof(ISdelForRse));
			m_Initalised = true;
		}
				
		/// <summary>Gets the device item infos from the graph (as sysdiag).</summary>
		/// <param name="sysdiagGraphDescription">The sysdiag graph description.</param>
		/// <returns>The device item info tree.</returns>
		public INodeBaseInfo GetDiagNodeInfosFromGraphDescription(System.IO.MemoryStream sysdiagGraphDescription)
		{
			// init result
			INodeBaseInfo topNodeInfo = null;

			// If deserialization yields null, the method returns null and neither the tree nor the
			// vendor list is built.
			DnnGraph diagnoseGraph = this.m_sdelForRse.DeserializeGraphFromRdf(sysdiagGraphDescription);
			if (diagnoseGraph != null)
			{
				// The vendor list is rebuilt before the tree, so the list matches the graph just
				// read.
				InitListVendorSpecificDiagnosticBlockInfo(diagnoseGraph);

				// Store the structure information beginning with the root node.
				topNodeInfo = (INodeBaseInfo)Siemens.Welrator.Rse.Interfaces.InstanceFactory.CreateInstance(typeof(INodeBaseInfo));
				// The root uses the two-argument Init with a null parent, while every descendant
				// is later given this root as its host.
				IRSENodeBase rseNodeBase = new RSENodeBase(diagnoseGraph.ToplevelNode);
				topNodeInfo.Init(rseNodeBase, null);

				// Create the tree info hierarchy excluding the top node information.
				GetNodeInfoList(topNodeInfo, topNodeInfo, diagnoseGraph.ToplevelNode.ChildNodes);
			}

			return topNodeInfo;
		}		

		/// <inheritdoc />
		public int GetNumberOfChannels(INodeBaseInfo nodeBaseInfo)
		{
			if (nodeBaseInfo == null)
			{
				throw new ArgumentNullException("nodeBaseInfo");
			}

			// All four counts stay zero when NodeBase is null, so such a node reports 0 channels.
			int numberOfInputChannelsAnalog = 0;
			int numberOfOutputChannelsAnalog = 0;
			int numberOfInputChannelsDigital = 0;
			int numberOfOutputChannelsDigital = 0;
			if (nodeBaseInfo.NodeBase != null)
			{
				numberOfInputChannelsAnalog = nodeBaseInfo.NodeBase.CountInputChannelsAnalog;
				numberOfOutputChannelsAnalog = nodeBaseInfo.NodeBase.CountOutputChannelsAnalog;
				numberOfInputChannelsDigital = nodeBaseInfo.NodeBase.CountInputChannelsDigital;
				numberOfOutputChannelsDigital = nodeBaseInfo.NodeBase.CountOutputChannelsDigital;
			}

			// Sum of all four channel kinds, for example 8 analog inputs, 4 analog outputs, 16
			// digital inputs and 0 digital outputs give 28.
			return numberOfInputChannelsAnalog + numberOfOutputChannelsAnalog + numberOfInputChannelsDigital + numberOfOutputChannelsDigital;
		}

		/// <inheritdoc />
		public int GetAddress(INodeBaseInfo nodeBaseInfo, RSEIOType ioType)
		{
			if (nodeBaseInfo == null)
			{
				throw new ArgumentNullException("nodeBaseInfo");
			}

			// -1 is returned when the node has no NodeBase.
			int logicalAddress = -1;
			if (nodeBaseInfo.NodeBase != null)
			{
				logicalAddress = nodeBaseInfo.NodeBase.LogicalAddressWith(ioType);
			}

			return logicalAddress;
		}

		/// <inheritdoc />
		public List<VendorSpecificDiagnosticBlockInfo> GetVendorSpecificDiagnosticInformation(INodeBaseInfo cpuNodeInfo)
		{
			if (cpuNodeInfo == null)
			{
				throw new ArgumentNullException("cpuNodeInfo");
			}

			// Returns the list built by the last graph read, by reference, so callers share one
			// instance; it is null if no graph has been read.
			return m_ListVendorSpecificDiagnosticBlockInfo;
		}

		/// <summary>
		/// Flattens the graph's text lists into one entry per non-null manufacturer-specific area;
		/// for example two manufacturer text lists with 3 and 2 areas give 5 entries, each carrying
		/// its own text list's id and name.
		/// </summary>
		private void InitListVendorSpecificDiagnosticBlockInfo(DnnGraph graph)
		{
			if (graph == null)
			{
				return;
			}
			
			// A fresh list on every call, so entries from an earlier graph never carry over.
			m_ListVendorSpecificDiagnosticBlockInfo = new List<VendorSpecificDiagnosticBlockInfo>();
			
			int idxBitOffset;
			int idxBitLength;
			int idxNumberOfSameBlocks;
			ushort idxErrorTextListId;
			ushort idxDSNumber;
			ushort idxTextIdOffset;
			string errorTextListName;
			ManufacturerSpecificTextlistInfo manufacturerSpecificTextlistInfo;
			ReadOnlyCollection<Siemens.Welrator.SystemDiagnosis.GraphDescription.ManufacturerSpecificArea> manufacturerSpecificAreaList;
			Siemens.Welrator.SystemDiagnosis.GraphDescription.ManufacturerSpecificArea manufacturerSpecificArea;			
			
			foreach (TextListInfo textlistInfo in graph.TextListInfo)
			{
				idxErrorTextListId = textlistInfo.ErrorTextListId;
				errorTextListName = textlistInfo.ErrorTextListName;

				// Text lists that are not ManufacturerSpecificTextlistInfo add nothing, although
				// their id and name were read above.
				manufacturerSpecificTextlistInfo = textlistInfo as ManufacturerSpecificTextlistInfo;
				if (manufacturerSpecificTextlistInfo != null)
				{
					manufacturerSpecificAreaList = manufacturerSpecificTextlistInfo.ManufacturerSpecificArea;
					if (manufacturerSpecificAreaList != null)
					{
						for (int i = 0; i < manufacturerSpecificAreaList.Count; i++)
						{
							manufacturerSpecificArea = manufacturerSpecificAreaList[i];
							if (manufacturerSpecificArea != null)
							{
								idxBitOffset = manufacturerSpecificArea.BitOffset;
								idxBitLength = manufacturerSpecificArea.BitLength;
								idxDSNumber = manufacturerSpecificArea.DSNumber;
								idxNumberOfSameBlocks = manufacturerSpecificArea.NumberOfSameBlocks;
								idxTextIdOffset = manufacturerSpecificArea.TextIdOffset;
																
								// The ushort text list id is widened to uint; the constructor
								// takes DS number, number of same blocks, bit length, bit offset
								// and text id offset in that order, which differs from the order
								// they are read in.
								VendorSpecificDiagnosticBlockInfo vendorSpecificDiagnosticBlockInfo = new VendorSpecificDiagnosticBlockInfo((uint)idxErrorTextListId, idxDSNumber, idxNumberOfSameBlocks, idxBitLength, idxBitOffset, idxTextIdOffset, errorTextListName);
								m_ListVendorSpecificDiagnosticBlockInfo.Add(vendorSpecificDiagnosticBlockInfo);						 							
							}
						}
					}
				}
			}
		}

		/// <inheritdoc />
		public int GetSystemId(INodeBaseInfo nodeBaseInfo)
		{
			if (nodeBaseInfo == null)
			{
				throw new ArgumentNullException("nodeBaseInfo");
			}

			return nodeBaseInfo.GeoAddress.SubSystemId;
		}

		/// <inheritdoc />
		public RSEDeviceItemTypes GetDeviceItemType(INodeBaseInfo nodeBaseInfo)
		{
			if (nodeBaseInfo == null)
			{
				throw new ArgumentNullException("nodeBaseInfo");
			}
			// Unlike the other getters, a missing NodeBase here throws instead of yielding a
			// default.
			if (nodeBaseInfo.NodeBase == null)
			{
				throw new NotImplementedException("nodeBaseInfo.NodeBase");
			}

			return nodeBaseInfo.NodeBase.DeviceItemTypes;
		}

		/// <inheritdoc />
		public int GetNormalTextListId(INodeBaseInfo nodeBaseInfo)
		{
			if (nodeBaseInfo == null)
			{
				throw new ArgumentNullException("nodeBaseInfo");
			}

			// Defaults to 0 without a NodeBase, whereas the vendor text list id below defaults to
			// -1 and its name to an empty string.
			int textListId = 0;
			if (nodeBaseInfo.NodeBase!=null)
			{
				 textListId = nodeBaseInfo.NodeBase.NormalTextListId;
			}

			return textListId;
		}

		/// <inheritdoc />
		public int GetVendorTextListId(INodeBaseInfo nodeBaseInfo)
		{
			if (nodeBaseInfo == null)
			{
				throw new ArgumentNullException("nodeBaseInfo");
			}

			int textListId = -1;
			if (nodeBaseInfo.NodeBase != null)
			{
				textListId = nodeBaseInfo.NodeBase.ErrorTextListId;
			}

			return textListId;
		}

		/// <inheritdoc />
		public string GetVendorTextListName(INodeBaseInfo nodeBaseInfo)
		{
			if (nodeBaseInfo == null)
			{
				throw new ArgumentNullException("nodeBaseInfo");
			}

			string vendorTextListName = "";
			if (nodeBaseInfo.NodeBase != null)
			{
				vendorTextListName = nodeBaseInfo.NodeBase.ErrorTextListName;
			}

			return vendorTextListName;
		}

		public int GetDnnId(INodeBaseInfo nodeBaseInfo)
		{
			if (nodeBaseInfo == null)
			{
				throw new ArgumentNullException("nodeBaseInfo");
			}

			return nodeBaseInfo.NodeBase.DnnId;
		}

		/// <summary>
		/// Builds the subtree depth-first in child order; every node gets the same host (the root)
		/// but its own direct parent, and a child whose ChildNodes is null becomes a leaf. The
		/// recursion depth equals the tree depth, and childs must not be null.
		/// </summary>
		private void GetNodeInfoList(INodeBaseInfo hostNodeBase, INodeBaseInfo parentNode, ReadOnlyCollection<NodeBase> childs)
		{
			int cnt = childs.Count;
			for (int idx = 0; idx < cnt; idx++)
			{				
				NodeBase child = childs[idx];
				// Store infos for this child.
				INodeBaseInfo childNode = (INodeBaseInfo)Siemens.Welrator.Rse.Interfaces.InstanceFactory.CreateInstance(typeof(INodeBaseInfo));
				IRSENodeBase rseNodeBase = new RSENodeBase(child);
				childNode.Init(rseNodeBase, hostNodeBase, parentNode);

				// Get the corresponding child nodes recursively.
				if (child.ChildNodes != null)
				{
					// children as ordered type.
					GetNodeInfoList(hostNodeBase, childNode, child.ChildNodes);
				}
			}
		}
		
		/// <summary>Gets the cpu-node from an cpu-configuration.</summary>
		/// <param name="topNode">The node structure to search in.</param>
		/// <returns>The cpu-node.</returns>
		static INodeBaseInfo SearchNodeWithControllerCharacteristicsFromTopNode(INodeBaseInfo topNode)
		{
			INodeBaseInfo nodeWithControllerCharacteristics = null;
			try
			{
				if ((topNode != null) && (topNode.NodeBase != null))
				{
					if (topNode.NodeBase.IsOBListNotNull)
					{
						nodeWithControllerCharacteristics = topNode;
					}
					else
					{
						// ControllerCharacteristics is not on top node
						foreach (INodeBaseInfo topInterface in topNode.Children)
						{
							// Get the direct children. It should be the module interface under top.										
							foreach (INodeBaseInfo moduleInterfaceChild in topInterface.Children)
							{
								// Search the CPU node in the tree under the module interface.
								if ((moduleInterfaceChild != null) && (moduleInterfaceChild.DeviceItemType != null) && moduleInterfaceChild.DeviceItemType.Cpu)
								{
									nodeWithControllerCharacteristics = moduleInterfaceChild;
									break;
								}
							}
						}
					}
				}
			}
			catch (NullReferenceException ex)
			{
				Assert(false, "Exception in SearchPlcNodeFromTopNode " + ex);
			}

			return nodeWithControllerCharacteristics;
		}								
	}		
}
