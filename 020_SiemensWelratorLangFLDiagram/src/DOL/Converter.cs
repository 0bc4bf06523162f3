/*
 * Rewrites element UIDs in network XML that are 20 or less, records the old-to-new pairs in a
 * ConverterLog, and offers static helpers that carry such changes into other data.
 * CheckAndRenumberUIDs edits the XML in place and fills the log. ApplyConvertChangesToIdentManager
 * then uses that log to move the cross-reference locations of the network's idents to the new
 * UIDs. ApplyIdentChangesToDebugInformation hands merged operand changes to a debug-information
 * converter chosen by the version found in the debug XML. The log's map is filled only when
 * renumbering happened, so the ident step sees a remapping only if it runs after
 * CheckAndRenumberUIDs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL
{
   /// <summary>
   /// Converter translates given xml to target xml. Reasons for converting could be inconsistent id references or changed data types
   /// </summary>
   internal class Converter
   {
      #region LIFECYCLE
      public Converter(XmlDocument xmlDoc)
      {
         m_XmlDocument = xmlDoc;
         // This affects later Load and Save calls on the passed document, which then keep
         // whitespace nodes instead of dropping them.
         m_XmlDocument.PreserveWhitespace = true;
      }
      #endregion



      #region PROPERTIES
      /// <summary>
      /// It is always the instance created with the converter, and its UID map stays null until
      /// CheckAndRenumberUIDs finds a UID of 20 or less.
      /// </summary>
      public ConverterLog ConverterLog
      {
         get
         {
            return m_ConverterLog;
         }
      }
      #endregion



      #region METHODS
      /// <summary>
      /// Moves the cross-reference locations of network compileUnit.RefID to the UIDs in
      /// converterLog.OldUidNewUidDict. It throws on a null compile unit and returns at once on a
      /// null log. It does nothing when the parent's ident manager is not an IIdentManager or has
      /// no idents for the network. The parent must be an IIECPLObject, or the cast throws.
      /// </summary>
      public static void ApplyConvertChangesToIdentManager(ICompileUnit compileUnit, ConverterLog converterLog)
      {
         if (null == compileUnit)
            throw new ArgumentNullException("compileUnit");

         if (null == converterLog)
            return;

         if (((IIECPLObject)compileUnit.Parent).IdentManager is IIdentManager)
         {
            IIdentManager identMgr = ((IIECPLObject)compileUnit.Parent).IdentManager as IIdentManager;
            if (identMgr != null)
            {
               IList idents = identMgr.GetIdentsOfNetwork(compileUnit.RefID);
               if ((idents != null) && (idents.Count > 0))
               {
                  foreach (object obj in idents)
                  {
                     IIdent ident = obj as IIdent;
                     if (ident != null)
                     {
                        List<CrossRefLocation> toRemoveLoc = new List<CrossRefLocation>(); // location which has changed
                        List<CrossRefLocation> toAddLoc = new List<CrossRefLocation>(); // new location

                        List<int> processedUIDS = new List<int>(); // current list of proccessed uids
                        List<int> toRemoveUIDS = new List<int>();  // list of uids that have to remove (duplicate uid)

                        // Only locations of this network are considered. For each UID the first
                        // location is kept, and later ones are queued for deletion.
                        foreach (CrossRefLocation location in ident.Locations)
                        {
                           if (location.NetId == compileUnit.RefID)
                           {
                              if (processedUIDS.Contains(location.UId)) // duplicate uid
                              {
                                 toRemoveUIDS.Add(location.UId);
                              }
                              else
                              {
                                 processedUIDS.Add(location.UId);

                                 // A remapped UID is planned as removal of the old location plus
                                 // addition of a copy that differs only in its UID. With the map
                                 // {3 → 23}, for example, a location with UId 3 yields a new one
                                 // with UId 23.
                                 if (null != converterLog.OldUidNewUidDict && converterLog.OldUidNewUidDict.ContainsKey(location.UId))
                                 {

                                    toRemoveLoc.Add(location);
                                    toAddLoc.Add(new CrossRefLocation(location.AccessKind,
                                                                      location.LineNo, location.Name, location.NetId, location.OperationId,
                                                                      converterLog.OldUidNewUidDict[location.UId], location.Hidden));
                                 }
                              }
                           }
                        }
                        // Duplicates are deleted first, by network and UID, before the remapping
                        // below is applied.
                        foreach (int currentUIDtoRemove in toRemoveUIDS)
                        {
                           ident.DeleteLocation(compileUnit.RefID, currentUIDtoRemove);
                        }


                        List<CrossRefLocation> toModifyLocation = new List<CrossRefLocation>();
                        {
                           // Old locations are indexed by UID so that a planned addition whose new
                           // UID equals an old one can be matched directly.
                           Dictionary<int, CrossRefLocation> toRemove = new Dictionary<int, CrossRefLocation>(toRemoveLoc.Count);
                           foreach (CrossRefLocation location in toRemoveLoc)
                           {
                              if (!toRemove.ContainsKey(location.UId))
                              {
                                 toRemove.Add(location.UId, location);
                              }
                           }

                           // The loop iterates over a copy because matched entries are taken out
                           // of toAddLoc inside it.
                           foreach (CrossRefLocation crRefLoc in new List<CrossRefLocation>(toAddLoc))
                           {
                              // A new UID equal to a UID being removed becomes an update of that
                              // location, and its removal is dropped, so the location is not
                              // deleted after being updated.
                              if (toRemove.ContainsKey(crRefLoc.UId))
                              {
                                 toModifyLocation.Add(crRefLoc);
                                 toAddLoc.Remove(crRefLoc);
                                 toRemoveLoc.Remove(toRemove[crRefLoc.UId]);
                              }
                              else if (processedUIDS.Contains(crRefLoc.UId)) // correct location already referenced
                              {
                                 // Example: both 3 and 23 were present with the map {3 → 23}. The
                                 // existing 23 entry is updated instead of getting a second
                                 // location, while location 3 is still deleted below.
                                 toModifyLocation.Add(crRefLoc);
                                 toAddLoc.Remove(crRefLoc);
                              }
                           }

                           // Updates and additions run before the remaining old locations are
                           // deleted.
                           foreach (CrossRefLocation crRefLoc in toModifyLocation)
                           {
                              ident.UpdateLocation(crRefLoc);
                           }

                           foreach (CrossRefLocation location in toAddLoc)
                           {
                              ident.AddLocation(location, true);
                           }

                           foreach (CrossRefLocation location in toRemoveLoc)
                           {
                              ident.DeleteLocation(location.NetId, location.UId);
                           }
                        }
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Returns debugInfoXml unchanged when it is null or empty. Otherwise it reads the XML's
      /// version string, picks a factory for the PLC and that version, and returns the text that
      /// the factory's converter produces from mergedIdents. It throws DebugInformationException
      /// when no factory or no converter is available.
      /// </summary>
      public static string ApplyIdentChangesToDebugInformation(ICompileUnit compileUnit, System.Collections.Generic.IList<Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.OperandUpdateInfo> mergedIdents, string debugInfoXml)
      {
	      if (null == compileUnit)
		      throw new ArgumentNullException("compileUnit");

		      string returnValue = debugInfoXml;
		      string fromVersionString = string.Empty;
		      if( !string.IsNullOrEmpty(debugInfoXml) )
		      {
				  DebugInformationManagerGeneral dbiMgrGen = new DebugInformationManagerGeneral(compileUnit);
				  fromVersionString = dbiMgrGen.GetXmlVersionString(debugInfoXml);
	   
				  IDebugInformationFactory dbiFactory = DebugInformationFactory.GetDebugInformationFactoryFromCompileUnitVersionString(compileUnit.Parent.PLC, fromVersionString);
			      if (dbiFactory == null)
			      {
				      throw new DebugInformationException(string.Format("The factory method did not return a IDebugInformationFactory for version: '{0}'.", string.IsNullOrEmpty(fromVersionString) ? string.Empty : fromVersionString));
			      }

			      IDebugInformationConvert convert = dbiFactory.GetNewDebugInformationConverter();
			      if (convert == null)
			      {
				      throw new DebugInformationException(string.Format("The current IDebugInformationFactory does not provide a IDebugInformationConvert instance. IDebugInformationFactory object type: {0}",dbiFactory.GetType().FullName));
			      }

			      returnValue = convert.ApplyIdentChangesToDebugInformation(mergedIdents, debugInfoXml);
		      }
		      return returnValue;
      }

      /// <summary>
      /// Remaps UIDs of the descendant elements of xmlNode, but not of xmlNode itself, and stores
      /// the map in ConverterLog. Every UId attribute must hold an integer, or int.Parse throws.
      /// </summary>
      public void CheckAndRenumberUIDs(XmlNode xmlNode)
      {
         //SEARCH FOR SMALL UID INDEXES AND CHANGE THEM, BECAUSE 1; 2; 3; ... ARE RESERVED
         //IN PRINZIP THIS SHOULD BE NEVER ALEGAL. BUT ALL DEMO PROGRAMS AND SOME TEST PROGRAMS HAVE THIS PROBLEM

         //CHECK IF ALL UIDS ARE > 20
         XmlNodeList netelements = xmlNode.SelectNodes(".//*[@UId]");  //argument must not be fully specified
         bool HasIlligalUID = CheckUIDsInsideReservedRange(netelements);
         if (HasIlligalUID)
         {
            //COLLECT ALL UIDS*
            List<System.Int32> defectelements = new List<System.Int32>(netelements.Count);

            // Distinct UIDs are collected in document order so that the search for free numbers
            // below can skip every value already in use.
            foreach (XmlNode node in netelements)
            {
               XmlAttribute uidAttribute = node.Attributes["UId"];
               if ((null != uidAttribute) && (!string.IsNullOrEmpty(uidAttribute.Value)))
               {
                  int uidValue = int.Parse(uidAttribute.Value);
                  if (!defectelements.Contains(uidValue))
                  {
                     defectelements.Add(uidValue);
                  }
               }
            }

            //RECALCULATE UIDS > 20
            Dictionary<int, int> oldToNewUIDs = new Dictionary<int, int>(netelements.Count);
            // newUId only grows, so two low UIDs never get the same number. Example: UIDs {3, 21,
            // 22, 5} map 3 to 23 and 5 to 24. Negative UIDs are remapped too, since they are also
            // at most 20.
            int newUId = 20;

            foreach (int oldUId in defectelements)
            {
               if (oldUId <= 20)
               {
                  do
                  {
                     newUId++;
                  } while (defectelements.Contains(newUId));

                  oldToNewUIDs.Add(oldUId, newUId);
               }
            }
            //OVERWRITE XMLNODES
            foreach (XmlNode node in netelements)
            {
               XmlAttribute uidAttribute = node.Attributes["UId"];
               if ((null != uidAttribute) && (!string.IsNullOrEmpty(uidAttribute.Value)))
               {
                  int oldUId = int.Parse(uidAttribute.Value);
                  if (oldToNewUIDs.ContainsKey(oldUId))
                  {
                     uidAttribute.Value = oldToNewUIDs[oldUId].ToString();
                  }
               }
            }
            // This replaces any earlier map, and only the pairs for UIDs of 20 or less are stored.
            this.m_ConverterLog.OldUidNewUidDict = oldToNewUIDs;
         }
      }
      #endregion



      #region METHODS
      /// <summary>
      /// Returns true as soon as one element has a UId of 20 or less. It reads the attribute
      /// without a null or empty check, so an empty or non-numeric value throws FormatException
      /// here, before the checked loops of the caller run.
      /// </summary>
      private static bool CheckUIDsInsideReservedRange(XmlNodeList netelements)
      {
         bool found = false;

         foreach (XmlNode node in netelements)
         {
            if (int.Parse(node.Attributes["UId"].Value) <= 20)
            {
               found = true;
               break;
            }
         }
         return found;
      }
      #endregion



      #region fields
      private XmlDocument m_XmlDocument;
      private ConverterLog m_ConverterLog = new ConverterLog();

      #endregion
      }
}
