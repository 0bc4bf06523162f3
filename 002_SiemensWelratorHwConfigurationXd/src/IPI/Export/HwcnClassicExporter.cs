/*
 * Builds a classic station from a flat list of hardware node attribute sets. Each node is tagged
 * with a Subtype from its order number. The first CPU and every CP are then grouped with their
 * submodules under generated keys, and each group is stored as a serialized blob attribute on the
 * new target's config object. CreateClassicStation drives this flow. ProcessModuleDatas and
 * GetSubModulesDatas add keys to the nodes' own attribute dictionaries in place, so the input
 * nodes are changed and a second pass over the same nodes meets keys that already exist. Errors
 * are reported as resource-based error entries in the supplied log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.FeedbackService;
using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.IPI;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export
{
   /// <summary>
   /// Keeps one ClassicExporterUtilities for subtype lookup. IpiTargetExporter creates a new
   /// instance of this class for each station it builds.
   /// </summary>
   internal class HwcnClassicExporter
   {
      //============================================================================
      // private data
      //============================================================================
      private ClassicExporterUtilities m_ModuleHandler;

      //============================================================================
      // constructors
      //============================================================================

      public HwcnClassicExporter()
      {
         m_ModuleHandler = new ClassicExporterUtilities();
      }

      //============================================================================
      // Public Interface
      //============================================================================

      internal ICoreObject CreateClassicStation(ICoreObject ipiProject, string stationFullPath, string typeOfIpiTarget, IEnumerable<IIpiHwcnNodeAttributes> allNodes, IWriteableLog log)
      {
         // Count() enumerates the sequence once here. allNodes is enumerated again in
         // ProcessModuleDatas and once more for every CPU or CP in GetSubModulesDatas, so it must
         // yield the same nodes each time.
         if ((allNodes == null || allNodes.Count() == 0))
         {
            WriteLog(log, "c_NoDataFound");
            return null;
         }
         string blobMetaType_ExpandoBlob = typeof(Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData).FullName;
         ICoreObject ipiTarget = IpiUtilities.CreateIpiTarget(ipiProject, typeOfIpiTarget);
         IWorkingContext workingContext = (ipiTarget.GetCoreService(typeof(IWorkingContextProvider)) as IWorkingContextProvider).WorkingContext;
         // The basics facade is loaded by class name through the target's working context. It
         // provides the config object that receives the station name and all blob attributes.
         IHwcnBasicsFacade basicsFacade = workingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;
         IConfigObject station = basicsFacade.GetConfigObject(ipiTarget);
         station.AttributeAccess.SetGenericAttribute("Name", stationFullPath);

         // The resulting keys are "Cpu", CP names built from "Cp" and a running count, and
         // submodule names built from the parent key. The values are the nodes' own attribute
         // dictionaries, not copies made here.
         IDictionary<string, IDictionary<string, object>> allModuleData = ProcessModuleDatas(allNodes);

         //If CPU is not found then don't generate Station
         if (!IsCpuFound(allModuleData))
         {
            // The check uses the grouped data, so a CPU node counts only if its order number
            // matched a subtype table.
            WriteLog(log, "c_CpuNotFound");
            return null;
         }

         AddDirectAttributes(allModuleData, station);

         int cpCount = ClassicExporterUtilities.GetCpCount(allModuleData);
         // The CP count is stored as a separate attribute next to the module blobs, with the same
         // blob meta type.
         station.AttributeAccess.AddAnyAttribute("NumberOfCpModules", null, cpCount, false, blobMetaType_ExpandoBlob);

         //Add Module blobs
         IDictionary<string, CoreBlob> allModuleBlobs = ConvertHwcnNodeAttributesIntoCoreBlob(allModuleData);
         foreach (KeyValuePair<string, CoreBlob> hwcnNode in allModuleBlobs)
         {
            // Each group becomes one attribute named by its key, so the keys in allModuleData must
            // be unique.
            station.AttributeAccess.AddAnyAttribute(hwcnNode.Key, null, hwcnNode.Value, false, blobMetaType_ExpandoBlob);
         }

         return ipiTarget;
      }

      /// <summary>
      /// Walks the nodes in list order. Every node must have "OrderNumber" and "Name" entries, or
      /// the indexer throws. Only the first CPU is stored under "Cpu"; later CPU nodes still
      /// receive the added attributes but are not stored. Nodes without a subtype are ignored here,
      /// though GetSubModulesDatas may still take them as children.
      /// </summary>
      internal IDictionary<string, IDictionary<string, object>> ProcessModuleDatas(IEnumerable<IIpiHwcnNodeAttributes> modules)
      {
         IDictionary<string, IDictionary<string, object>> modulesDictionary = new Dictionary<string, IDictionary<string, object>>();
         int cpCount = 1;
         foreach (var module in modules)
         {
            string mlfb = module.Attributes["OrderNumber"].ToString();
            string attributeName = module.Attributes["Name"].ToString();
            object nodeSourceObject;
            // A missing invariant type name becomes an empty string, so the special subtype table
            // cannot match that node.
            string inVariantTypeName = module.Attributes.TryGetValue("InvariantTypeName", out nodeSourceObject) ? nodeSourceObject.ToString() : string.Empty;
            Subtype subType = m_ModuleHandler.GetSubtype(mlfb, inVariantTypeName);
            if (subType != null)
            {
               // Dictionary Add throws if the node already carries "Subtype", so each node can
               // pass through this method only once.
               module.Attributes.Add("Subtype", subType.ToString());
               if (subType.CPU)
               {
                  AddNonCpuClassicAttributes(module);
                  if (!modulesDictionary.ContainsKey("Cpu"))
                  {
                     modulesDictionary.Add("Cpu", module.Attributes);
                     // Children are searched for in the whole node list, not only among the nodes
                     // after the CPU.
                     var subModulesDictionary = GetSubModulesDatas(modules, attributeName, "Cpu", subType.ToString());
                     foreach (KeyValuePair<string, IIpiHwcnNodeAttributes> subModule in subModulesDictionary)
                     {
                        modulesDictionary.Add(subModule.Key, subModule.Value.Attributes);
                     }
                  }
               }
               else if (subType.CP)
               {
                  // CPs are named in list order: the first CP uses count 1, the second uses 2, and
                  // so on.
                  string attributeName2 = IpiUtilities.GenerateAttributeName("Cp", cpCount);

                  AddNonClassicAttributes(module.Attributes);
                  modulesDictionary.Add(attributeName2, module.Attributes);
                  var subModulesDictionary = GetSubModulesDatas(modules, attributeName, attributeName2, subType.ToString());
                  // This runs before the children are copied into the result, and it may change
                  // the CP's own NodeType to match a controller child.
                  HandleDoublePortCp(module.Attributes, subModulesDictionary);
                  foreach (KeyValuePair<string, IIpiHwcnNodeAttributes> child in subModulesDictionary)
                  {
                     modulesDictionary.Add(child.Key, child.Value.Attributes);
                  }

                  // The count rises only after a CP has been added, so CP names stay consecutive
                  // even when non-CP nodes lie between them.
                  cpCount++;
               }
            }
         }
         return modulesDictionary;
      }

      /// <summary>
      /// Serializes each attribute dictionary into its own blob, keeping the same key.
      /// </summary>
      private IDictionary<string, CoreBlob> ConvertHwcnNodeAttributesIntoCoreBlob(IDictionary<string, IDictionary<string, object>> allNodes)
      {
         IDictionary<string, CoreBlob> result = new Dictionary<string, CoreBlob>();
         foreach (var node in allNodes)
         {
            BlobCreator blobCreator = new BlobCreator();
            // The cast requires each value to be a concrete Dictionary<string, object>; any other
            // IDictionary implementation throws InvalidCastException.
            blobCreator.SerializeDictionary((Dictionary<string, object>)node.Value);
            result.Add(node.Key, blobCreator.ToBlob());
         }
         return result;
      }

      /// <summary>
      /// Picks the children of one parent from the full list and keys each one as parentName
      /// combined with a "Submodule" name. Submodules are numbered from 1 in list order across both
      /// branches.
      /// </summary>
      private IDictionary<string, IIpiHwcnNodeAttributes> GetSubModulesDatas(IEnumerable<IIpiHwcnNodeAttributes> modulesData, string parentAttributeName, string parentName, string parentSubtype)
      {
         IDictionary<string, IIpiHwcnNodeAttributes> submodules = new Dictionary<string, IIpiHwcnNodeAttributes>();
         int subModuleCount = 1;
         foreach (var module in modulesData)
         {
            string mlfb = module.Attributes["OrderNumber"].ToString();

            // Direct children are found by name, and nodes whose order number contains "PORT" are
            // excluded. Each match gets the interface subtype derived from the parent and a
            // ParentModuleName. Add throws if the node already has either key.
            if (ClassicExporterUtilities.IsRequiredSubmodule(parentAttributeName, module.Attributes["Name"].ToString(), module.Attributes["ShortName"].ToString()) && !mlfb.Contains("PORT"))
            {
               module.Attributes.Add("Subtype", ClassicExporterUtilities.GetSubModulesSubtype(parentSubtype, false));
               module.Attributes.Add("ParentModuleName", parentName);

               string submoduleNumber = IpiUtilities.GenerateAttributeName("Submodule", subModuleCount);
               HandleNodeName(module);
               HandleInVariantTypeName(module);
               submodules.Add(IpiUtilities.GenerateAttributeName(parentName, submoduleNumber), module);
               subModuleCount++;
            }
            else if (module.Attributes.ContainsKey("Subtype") && module.Attributes["Subtype"].Equals(parentSubtype)
               && !Subtype.Get(module.Attributes["Subtype"].ToString()).CP && (int)module.Attributes["NodeType"] == (int)NodeType.Port)
            {
               // The second branch takes port nodes that already carry exactly the parent's
               // subtype string, and ProcessModuleDatas adds that string only to nodes it has
               // already walked. CP parents never match here. The unboxing cast requires NodeType
               // to be stored as an int.
               string submoduleNumber = IpiUtilities.GenerateAttributeName("Submodule", subModuleCount);
               // The stored value is the object returned by
               // ClassicSubmoduleAttributes.FillSubmoduleData for this parent, not the node
               // itself.
               IIpiHwcnNodeAttributes portInformation = ClassicSubmoduleAttributes.FillSubmoduleData(module,parentName);
               HandleNodeName(portInformation);
               HandleInVariantTypeName(module);
               submodules.Add(IpiUtilities.GenerateAttributeName(parentName, submoduleNumber), portInformation);
               subModuleCount++;
            }
         }
         return submodules;
      }

      /// <summary>
      /// Adds fixed classic attributes to a CPU node and then the routing attributes. Each Add
      /// throws if the node already has that key.
      /// </summary>
      private void AddNonCpuClassicAttributes(IIpiHwcnNodeAttributes moduleAttributes)
      {
         IDictionary<string, object> moduleData = moduleAttributes.Attributes;
         moduleData.Add("AddressScope", "S7300400");
         moduleData.Add("SupportsAddressingByRuntimeIdentifier", false);
         moduleData.Add("LocalIdentifierCrcVersion", 1);
         moduleData.Add("ConnCapablePartner", 1);//Classic CPU
         moduleData.Add("IecplCRC", 1);
         moduleData.Add("AddressTarget", "Default");

         AddNonClassicAttributes(moduleData);
      }

      private void AddNonClassicAttributes(IDictionary<string, object> moduleData)
      {
         // The (long) cast unboxes, so DeviceItemFeatures must be stored as a boxed long. Any
         // value other than 1 adds nothing.
         if (moduleData.ContainsKey("DeviceItemFeatures") && (long)moduleData["DeviceItemFeatures"] == 1)
         {
            moduleData.Add("RoutingCanDoRouting", true);
            moduleData.Add("RoutingNodeSearchStrategy", "MeAndDescendants");
         }
      }

      private void AddDirectAttributes(IDictionary<string, IDictionary<string, object>> allModuleData, IConfigObject ipiTargetObject)
      {
         string blobMetaType_ExpandoBlob = typeof(Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData).FullName;
         IDictionary<string, object> cpuAttributes;
         object nodeSourceObject;
         // Copies the CPU's InvariantTypeName onto the station only when both the "Cpu" entry and
         // that attribute exist; otherwise it adds nothing.
         if (allModuleData.TryGetValue("Cpu", out cpuAttributes) && cpuAttributes.TryGetValue("InvariantTypeName", out nodeSourceObject))
         {
            ipiTargetObject.AttributeAccess.AddAnyAttribute("InvariantTypeName", null, nodeSourceObject.ToString(), false, blobMetaType_ExpandoBlob);
         }
      }

      /// <summary>
      /// Gives a CP the NodeType of its first controller child, if it has one. With no children, or
      /// none of controller type, the CP's NodeType stays unchanged.
      /// </summary>
      private void HandleDoublePortCp(IDictionary<string, object> CpAttributes, IDictionary<string, IIpiHwcnNodeAttributes> subModuleData)
      {
         if (subModuleData.Count > 0)
         {
            foreach (KeyValuePair<string, IIpiHwcnNodeAttributes> nodeInfo in subModuleData)
            {
               // Every child dictionary must contain "NodeType" as a boxed int, or this line
               // throws.
               int nodeType = (int)nodeInfo.Value.Attributes["NodeType"];
               if (nodeType == (int)NodeType.Controller)
               {
                  // Only the first controller child in enumeration order is used, and the search
                  // stops there.
                  CpAttributes["NodeType"] = nodeType;
                  return;
               }
            }
         }
      }

      /// <summary>
      /// Returns true at the first entry whose Subtype has the CPU flag, and false when the map is
      /// empty.
      /// </summary>
      private bool IsCpuFound(IDictionary<string, IDictionary<string, object>> allModules)
      {
         foreach (var module in allModules)
         {
            if (module.Value.ContainsKey("Subtype"))
            {
               Subtype subtype = Subtype.Get(module.Value["Subtype"].ToString());
               if (subtype.CPU)
               {
                  return true;
               }
            }
         }
         return false;
      }

      //============================================================================
      // private methods
      //============================================================================

      private void WriteLog(IWriteableLog writeableLog, string errorText)
      {
         // The text is looked up by resource key in IpiResource.
         var text = MultilingualTextFactory.CreateResourceBased(errorText, typeof(IpiResource));
         // The using block only disposes the handle returned by Log; nothing else is done with it.
         using (writeableLog.Log(new LogEntryData(NotificationType.Error, text)))
         {
            // no additionally needed
         }
      }

      /// <summary>
      /// Copies a non-empty string NodeNameUI into NodeName. A non-string value turns into null and
      /// is skipped, and Add throws if NodeName already exists.
      /// </summary>
      private void HandleNodeName(IIpiHwcnNodeAttributes moduleData)
      {
         object nodeNameObject;
         if (moduleData.Attributes.TryGetValue("NodeNameUI", out nodeNameObject))
         {
            string nodeName = nodeNameObject as string;
            if (!string.IsNullOrEmpty(nodeName))
               moduleData.Attributes.Add("NodeName", nodeNameObject);
         }
      }

      /// <summary>
      /// Replaces an existing InvariantTypeName with a non-empty string NodeNameUI. It never adds
      /// the key when it is missing.
      /// </summary>
      private void HandleInVariantTypeName(IIpiHwcnNodeAttributes moduleData)
      {
         object nodeNameObject;
         IDictionary<string, object> attributes = moduleData.Attributes;
         if (attributes.TryGetValue("NodeNameUI", out nodeNameObject))
         {
            string nodeName = nodeNameObject as string;
            if (!string.IsNullOrEmpty(nodeName) && attributes.ContainsKey("InvariantTypeName"))
               attributes["InvariantTypeName"] = nodeNameObject;
         }
      }
   }
}
