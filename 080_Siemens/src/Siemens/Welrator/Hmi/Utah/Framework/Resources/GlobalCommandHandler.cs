/*
 * Builds, from global command definitions, the lists of command IDs that apply to a snap-in type
 * at type level and at instance level, and turns those lists into sorted context menus.
 * Definitions come either from XML nodes (Add) or from semicolon-separated records stored earlier
 * (RestoreCommands). Both paths split each definition's comma-separated type lists into include
 * and exclude tables, chosen by whether the definition names an owner, and record menu order in a
 * static table keyed by command ID. The query methods combine those tables, and SortList orders
 * the result. Attach must run before RestoreCommands or any menu creation, and CallerType should
 * be set before loading, because definitions without an owner are keyed by it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
    [UtahSnapInService]
    [UtahGlobalAttribute]
    public class GlobalCommandHandler : IGlobalCommandHandler, ILoadable
    {
    #region Variables
        /// <summary>
        /// Shared by every handler instance: SetPositionAndCategory writes one entry per command ID
        /// and SortList reads it, so a command with no entry here never appears in a sorted menu.
        /// </summary>
        internal static Dictionary<string, PositionWrapper> PositionerTable = new Dictionary<string, PositionWrapper>();
        //Dictionary of Command name to CommandType(ex:NetworkObject)
        private Dictionary<string, string> commandTypeMap;
        //key: commandId value: List of types (types on which this command is valid on instance level)
        private Dictionary<string, List<string>> validOnInstance;
        //key: commandId value: List of types (types on which this command is NOT valid on instance level)
        private Dictionary<string, List<string>> nonValidOnInstance;
        //key: commandId value: List of types (types on which this command is valid on type level)
        private Dictionary<string, List<string>> validOnType;
        //key: commandId value: List of types (types on which this command is NOT valid on type level)
        private Dictionary<string, List<string>> nonValidOnType;

        //Key: caller type, 
        //Value: List of commands valid on instance level for this type although the type does not own them.
        private Dictionary<string, List<string>> validOnInstanceNonOwner;
        //Key: caller type, 
        //Value: List of commands NOT valid on instance level for this type although the type does not own them.
        private Dictionary<string, List<string>> nonValidOnInstanceNonOwner;

        //Key: caller type, 
        //Value: List of commands valid on type level for this type although the type does not own them.
        private Dictionary<string, List<string>> validOnTypeNonOwner;
        //Key: caller type, 
        //Value: List of commands NOT valid on type level for this type although the type does not own them.
        private Dictionary<string, List<string>> nonValidOnTypeNonOwner;

        //Determines if the command is the owner of itself or it is NOT the owner.
        private bool isCommmandOwner = false;

        //Denotes the type of the snapin in which the XML element is defined.
        private string ownerType = string.Empty;

        private enum ApplicableFor { Type = 0, Instance, None };
        /// <summary>
        /// Marker type name: an Include or IncludeInstance list containing this text, in any case,
        /// makes the command match every queried type in AddToList.
        /// </summary>
        private string validString = "ValidForAll";
        private string applicableToAllTypesString = string.Empty;
        /// <summary>
        /// Setting name under which SaveNodeInCustomizationService merges the records and
        /// RestoreCommands reads them back.
        /// </summary>
        private string globalCommandsStored = "GlobalCommandsNodes";
        /// <summary>
        /// Filled fresh on each RestoreCommands call and passed to SaveNodeInCustomizationService
        /// at its end.
        /// </summary>
        private List<string> cachedGlobalCommandDetailsToStore;
        /// <summary>
        /// Set only by Attach; RestoreCommands and the context menu creators use it, and saving is
        /// skipped while it is null.
        /// </summary>
        private IContext context;
    #endregion Variables

    #region Constructor by default
        public GlobalCommandHandler()
            : base()
        {
            // Tables must exist before any Add call; the marker is then copied so that
            // SetTypeString can map a null type to it.
            Initialize();
            applicableToAllTypesString = validString;
        }

        private void Initialize()
        {
            //Initializes all structures preparing them to store data from customization services
            validOnInstance = new Dictionary<string, List<string>>();
            nonValidOnInstance = new Dictionary<string, List<string>>();

            validOnType = new Dictionary<string, List<string>>();
            nonValidOnType = new Dictionary<string, List<string>>();

            commandTypeMap = new Dictionary<string, string>();

            validOnInstanceNonOwner = new Dictionary<string, List<string>>();
            nonValidOnInstanceNonOwner = new Dictionary<string, List<string>>();

            validOnTypeNonOwner = new Dictionary<string, List<string>>();
            nonValidOnTypeNonOwner = new Dictionary<string, List<string>>();

            isCommmandOwner = false;
            ownerType = string.Empty;
        }

    #endregion Constructor by default


    #region IGlobalCommandHandler Interface Members

		/// <summary>
		/// Key of every non-owner table and the only type a non-owner definition can affect; it is
		/// also written as the first field of each stored record.
		/// </summary>
		public string CallerType
        {
            get
            {
                return ownerType;
            }
            set
            {
                ownerType = value;
            }
        }

        public void Add(XmlNodeList nodes)
        {
            // Delegates to the reader overload with a new XmlDataSupplier.
            XmlDataSupplier reader = new XmlDataSupplier();
            if (reader != null)
            {
                Add(reader, nodes);
            }
        }

        /// <summary>
        /// For each node, a definition with both OWNER and commandID goes to the owner tables keyed
        /// by command ID. One with only commandID goes to the non-owner tables keyed by CallerType.
        /// Every node then adds one record string, and the batch is merged into the stored setting
        /// once at the end.
        /// </summary>
        public void Add(XmlDataSupplier reader, XmlNodeList nodes)
        {
            string commandID = string.Empty;
            string owner = string.Empty;
            string include = string.Empty;
            string exclude = string.Empty;
            string includeInstance = string.Empty;
            string excludeInstance = string.Empty;
            string position = string.Empty;
            string category = string.Empty;
            List<string> globalCommandDetailsToStore = new List<string>();

            // A null or empty node list changes nothing and saves nothing.
            if (nodes != null && nodes.Count > 0)
            {
                foreach (XmlNode globalDefinition in nodes)
                {
                    //Reset the isCommmandOwner flag.
                    isCommmandOwner = false;

                    owner = reader.ExtractInnerTexFromNode(globalDefinition, "OWNER");
                    commandID = reader.ExtractInnerTexFromNode(globalDefinition, "commandID");
                    position = reader.ExtractInnerTexFromNode(globalDefinition, "Position");
                    category = reader.ExtractInnerTexFromNode(globalDefinition, "Category");

                    // The field isCommmandOwner is set here as well as passed on, because
                    // AddToTheTable reads the field rather than its argument.
                    if ((string.Empty != owner) && (string.Empty != commandID))
                    {
                        //set that command denoted by my command ID is the owner of command.
                        isCommmandOwner = true;

                        //Creating link between owner with the command id
                        AddToCommandTableMap(owner, commandID);

                        include = reader.ExtractInnerTexFromNode(globalDefinition, "Include");
                        if (string.Empty != include)
                        {
                            // Include feeds type-level valid, Exclude type-level invalid,
                            // IncludeInstance instance-level valid, and ExcludeInstance
                            // instance-level invalid.
                            HandleEntries(commandID, include, validOnType, isCommmandOwner);
                        }

                        exclude = reader.ExtractInnerTexFromNode(globalDefinition, "Exclude");
                        if (string.Empty != exclude)
                        {
                            HandleEntries(commandID, exclude, nonValidOnType, isCommmandOwner);
                        }

                        includeInstance = reader.ExtractInnerTexFromNode(globalDefinition, "IncludeInstance");
                        if (string.Empty != includeInstance)
                        {
                            HandleEntries(commandID, includeInstance, validOnInstance, isCommmandOwner);
                        }

                        excludeInstance = reader.ExtractInnerTexFromNode(globalDefinition, "ExcludeInstance");
                        if (string.Empty != excludeInstance)
                        {
                            HandleEntries(commandID, excludeInstance, nonValidOnInstance, isCommmandOwner);
                        }
                    }
                    else if ((string.Empty == owner) && (string.Empty != commandID))
                    {
                        //set that command denoted by my command ID is NOT the owner of command.
                        isCommmandOwner = false;

                        //In this case a command with its command id is defined without owner
                        include = reader.ExtractInnerTexFromNode(globalDefinition, "Include");
                        if (string.Empty != include)
                        {
                            // Non-owner entries are stored per caller type, e.g. CallerType
                            // "Motor" with Include "Motor,Drive" for Cmd3 yields
                            // validOnTypeNonOwner["Motor"] = [Cmd3]; "Drive" is ignored.
                            HandleEntries(commandID, include, validOnTypeNonOwner, false); //false -->denotes not owner
                        }

                        exclude = reader.ExtractInnerTexFromNode(globalDefinition, "Exclude");
                        if (string.Empty != exclude)
                        {
                            HandleEntries(commandID, exclude, nonValidOnTypeNonOwner, false);
                        }

                        includeInstance = reader.ExtractInnerTexFromNode(globalDefinition, "IncludeInstance");
                        if (string.Empty != includeInstance)
                        {
                            HandleEntries(commandID, includeInstance, validOnInstanceNonOwner, false);
                        }

                        excludeInstance = reader.ExtractInnerTexFromNode(globalDefinition, "ExcludeInstance");
                        if (string.Empty != excludeInstance)
                        {
                            HandleEntries(commandID, excludeInstance, nonValidOnInstanceNonOwner, false);
                        }
                    }

                    // Only the first sighting of a command ID, across all handlers sharing
                    // GeneratorHelper.GlobalCommandIDs, sets its position and category; later
                    // definitions of the same ID keep the first ordering.
                    if (!GeneratorHelper.GlobalCommandIDs.Contains(commandID)) // not available
                    {
                        GeneratorHelper.GlobalCommandIDs.Add(commandID);
                        SetPositionAndCategory(commandID, position, category);
                    }
                    // Record layout parsed back by RestoreCommands: fields split on ';', each as
                    // Name:Value, e.g.
                    // "CallerType:Motor;CommandID:Cmd1;Owner:Motor;Include:Motor,Drive;...".
                    string commandEntryString = "CallerType:" + CallerType + ";CommandID:" + commandID + ";Owner:" + owner +
                                         ";Include:" + include + ";Exclude:" + exclude +
                                         ";IncludeInstance:" + includeInstance + ";ExcludeInstance:" + excludeInstance +
                                         ";Position:" + position + ";Category:" + category;
                    globalCommandDetailsToStore.Add(commandEntryString);
                  
                }

                // One merge per Add call, not per node.
                SaveNodeInCustomizationService(globalCommandDetailsToStore);
            }

        } //End of Add

        /// <summary>
        /// Needs Attach to have run first, since context is dereferenced without a null check. This
        /// reads the setting where SaveNodeInCustomizationService stores it, as an ArrayList or as
        /// the List&lt;string&gt; stored there.
        /// </summary>
        public void RestoreCommands()
        {
            // Without a customization service the tables stay as they are.
            ICustomizationService cs = context.GetService(typeof(ICustomizationService)) as ICustomizationService;
            if (cs != null)
            {
                object cachedSetting = CachedSettingsHelper.GetSetting(CustomizationTypes.UserIndependentSetting, globalCommandsStored, context);
                // A missing setting, or one of any other type, yields null, and nothing is
                // restored.
                ArrayList cachedCommandsList = cachedSetting as ArrayList ?? (cachedSetting is List<string> cachedStringList ? new ArrayList(cachedStringList) : null);
                if (cachedCommandsList != null)
                {
                    RestoreCommands(cachedCommandsList);
                }
            }
        }

        /// <summary>
        /// Replays stored records through the same owner and non-owner branches as Add. The owner
        /// here is taken from the Owner field of each record, as Add takes it from OWNER.
        /// </summary>
        public void RestoreCommands(ArrayList cachedCommandsList)
        {
            string commandID = string.Empty;
            string owner = string.Empty;
            string include = string.Empty;
            string exclude = string.Empty;
            string includeInstance = string.Empty;
            string excludeInstance = string.Empty;
            string position = string.Empty;
            string category = string.Empty;
            cachedGlobalCommandDetailsToStore = new List<string>();

            if (cachedCommandsList != null)
            {
                // Each element must be a string; any other element type makes the foreach cast
                // throw InvalidCastException.
                foreach (string cachedCommandDetails in cachedCommandsList)
                {
                    //Reset the isCommmandOwner flag.
                    isCommmandOwner = false;

                    // "CommandID:Cmd1;Owner:Motor" splits into ["CommandID:Cmd1", "Owner:Motor"],
                    // and ExtractFromSeparatedDetails then splits each piece on ':'.
                    string[] allDetails = cachedCommandDetails.Split(new char[] { ';' });

                    // "Owner:" followed by nothing gives ["Owner", ""]. That counts as a
                    // match and yields an empty owner, which routes the record to the non-owner
                    // tables.
                    owner = ExtractFromSeparatedDetails(allDetails, "Owner");
                    // The record's CallerType field is never read here, so non-owner entries are
                    // keyed by the current ownerType, not by the caller recorded in the string.
                    commandID = ExtractFromSeparatedDetails(allDetails, "CommandID");
                    position = ExtractFromSeparatedDetails(allDetails, "Position");
                    category = ExtractFromSeparatedDetails(allDetails, "Category");

                    if ((string.Empty != owner) && (commandID != string.Empty)) //If the owner is set, then the command is himself owner
                    {
                        //set that command denoted by my command ID is the owner of command.
                        isCommmandOwner = true;

                        //Creating link between owner with the command id
                        AddToCommandTableMap(owner, commandID);

                        include = ExtractFromSeparatedDetails(allDetails, "Include");
                        if (string.Empty != include)
                        {
                            HandleEntries(commandID, include, validOnType, isCommmandOwner);
                        }

                        exclude = ExtractFromSeparatedDetails(allDetails, "Exclude");
                        if (string.Empty != exclude)
                        {
                            HandleEntries(commandID, exclude, nonValidOnType, isCommmandOwner);
                        }

                        includeInstance = ExtractFromSeparatedDetails(allDetails, "IncludeInstance");
                        if (string.Empty != includeInstance)
                        {
                            HandleEntries(commandID, includeInstance, validOnInstance, isCommmandOwner);
                        }

                        excludeInstance = ExtractFromSeparatedDetails(allDetails, "ExcludeInstance");
                        if (string.Empty != excludeInstance)
                        {
                            HandleEntries(commandID, excludeInstance, nonValidOnInstance, isCommmandOwner);
                        }
                    }
                    else if ((string.Empty == owner) && (string.Empty != commandID))
                    {
                        //set that command denoted by my command ID is NOT the owner of command.
                        isCommmandOwner = false;

                        //In this case a command with its command id is defined without owner
                        
                        include = ExtractFromSeparatedDetails(allDetails, "Include");
                        if (string.Empty != include)
                        {
                            HandleEntries(commandID, include, validOnTypeNonOwner, false);
                        }

                        exclude = ExtractFromSeparatedDetails(allDetails, "Exclude");
                        if (string.Empty != exclude)
                        {
                            HandleEntries(commandID, exclude, nonValidOnTypeNonOwner, false);
                        }

                        includeInstance = ExtractFromSeparatedDetails(allDetails, "IncludeInstance");
                        if (string.Empty != includeInstance)
                        {
                            HandleEntries(commandID, includeInstance, validOnInstanceNonOwner, false);
                        }

                        excludeInstance = ExtractFromSeparatedDetails(allDetails, "ExcludeInstance");
                        if (string.Empty != excludeInstance)
                        {
                            HandleEntries(commandID, excludeInstance, nonValidOnInstanceNonOwner, false);
                        }
                    }

                    // Same first-sighting rule as in Add: an ID already in GlobalCommandIDs keeps
                    // its earlier position entry.
                    if (!GeneratorHelper.GlobalCommandIDs.Contains(commandID))
                    {
                        GeneratorHelper.GlobalCommandIDs.Add(commandID);
                        SetPositionAndCategory(commandID, position, category);
                    }
                } //End of For each

                SaveNodeInCustomizationService(cachedGlobalCommandDetailsToStore);
            }
        }


        /// <summary>
        /// Returns the value of the last piece whose name equals targetName exactly
        /// (case-sensitive), or string.Empty when none matches. Only the text between the first and
        /// second ':' is returned, so "Include:a:b" yields "a".
        /// </summary>
        private string ExtractFromSeparatedDetails(string[] allDetails, string targetName)
        {
            string result = string.Empty;

            for (int i = 0; i < allDetails.Length; i++)
            {
                char[] separator = new char[] { ':' };
                string[] dataPair = allDetails[i].Split(separator);

                // A piece without ':' splits into one element and is skipped by the length check.
                if ((dataPair.Length > 1) && (dataPair[0].Equals(targetName)))
                {
                    result = dataPair[1];
                }
            }

            return result;
        }

        /// <summary>
        /// Derives a category and position from the definition's text and stores them in
        /// PositionerTable, overwriting any earlier entry for the ID.
        /// </summary>
        private void SetPositionAndCategory(string commandID, string position, string category)
        {
            // Text other than "top" or "bottom", compared in lower case with the invariant
            // culture, leaves Middle, including empty text.
            Categories cat = Categories.Middle;

            //Determine the category. This is used to defines the related menu items
            //as seen in the command view. It has some impact on the order of the commands.
            if (category.ToLower(XmlDataSupplier.InvariantCultureInfo).Equals("top"))
            {
                cat = Categories.Top;
            }
            else if (category.ToLower(XmlDataSupplier.InvariantCultureInfo).Equals("bottom"))
            {
                cat = Categories.Bottom;
            }

            //Determine the position. This defines the order in which the related menu items
            //are ordered in the command view.
            int pos = 1000;
            if ((position != null) && (position != string.Empty))
            {
                // Convert.ToInt16 accepts only numbers from -32768 to 32767. Non-numeric text
                // throws FormatException, and larger values throw OverflowException, out of Add or
                // RestoreCommands. An empty position keeps the default 1000.
                pos = Convert.ToInt16(position);
            }

            //create a position wrapper object for sorting elements in the command view.
            PositionWrapper positionWrapper = new PositionWrapper(pos, cat, commandID);

            //store in static table.
            PositionerTable[commandID] = positionWrapper;
        }

        /// <summary>
        /// Keeps a single user-independent setting that holds every record ever saved. It does
        /// nothing when there is no context or customization service.
        /// </summary>
        private void SaveNodeInCustomizationService(List<string> globalCommandDetailsToStore)
        {
            //Save the global commands in the customization service
            if (context != null)
            {
                ICustomizationService cs = context.GetService(typeof(ICustomizationService)) as ICustomizationService;
                if (cs != null)
                {

                    // Merge Global Commands to store them in a single setting
                    List<string> entireGlobalCommandsDetails = (CachedSettingsHelper.GetSetting(CustomizationTypes.UserIndependentSetting, globalCommandsStored, context) as List<string>);

                    // With no stored list, the caller's own list object becomes the saved value.
                    if (entireGlobalCommandsDetails == null)
                    {
                        //there are no global commands added already, just add in this case
                        entireGlobalCommandsDetails = globalCommandDetailsToStore;
                    }
                    else
                    {
                        //there are already some global commands stored, merge the lists

                        foreach (string globalCommandDetailsToStore_element in globalCommandDetailsToStore)
                        {
                            // Duplicates are detected by whole-string equality, so two records
                            // differing in any field, even only CallerType, are both kept.
                            if (!entireGlobalCommandsDetails.Contains(globalCommandDetailsToStore_element))
                            {
                                entireGlobalCommandsDetails.Add(globalCommandDetailsToStore_element);
                            }
                        }
                    }

                    if (entireGlobalCommandsDetails != null)
                    {
                        CachedSettingsHelper.SaveSetting(CustomizationTypes.UserIndependentSetting, globalCommandsStored, entireGlobalCommandsDetails, context);
                    }
                }
            }
        }

        //This method adds the owner of a command to commandTypeMap, keyed by the command id.
        private void AddToCommandTableMap(String owner, String commandID)
        {
            // The first owner registered for a command ID is kept; later owners are ignored. The
            // keys of this map are also the full command set returned by GetAllCommands.
            if (!commandTypeMap.ContainsKey(commandID)) commandTypeMap.Add(commandID, owner);
        }

        //This method stores the entries into the given structure.
        private void HandleEntries(String commandID, String entry, Dictionary<string, List<string>> table, bool isOwner)
        {
            // Splits the comma-separated type list and routes each piece to the owner or non-owner
            // table writer; an empty ID or list adds nothing.
            if ((commandID != string.Empty) && (entry != string.Empty))
            {
                // Pieces are not trimmed here, so "Motor, Drive" stores " Drive". AddToList trims
                // only at comparison time.
                String[] results = entry.Split(',');
                if (isOwner == true)
                {
                    for (int i = 0; i < results.Length; i++)
                    {
                        AddToTheTable(table, commandID, results[i]);
                    }
                }
                else // isOwner == false
                {
                    for (int i = 0; i < results.Length; i++)
                    {
                        AddToTheNonOwnerTable(table, commandID, results[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Keys the table by the caller type, not the command ID, and records the command only when
        /// the listed type equals the caller type. The caller's list is created even when nothing
        /// matches.
        /// </summary>
        private void AddToTheNonOwnerTable(Dictionary<string, List<string>> table, String commandID, String validFor)
        {
            if (table != null && commandID != string.Empty && validFor != string.Empty)
            {
                if (!table.ContainsKey(ownerType))
                {
                    table[ownerType] = new List<string>();
                }
                List<string> tagList = table[ownerType];
                if (ownerType.Equals(validFor) && !tagList.Contains(validFor))
                {
                    tagList.Add(commandID);
                }
            }
        }

        /// <summary>
        /// Keyed by command ID; each listed type is added once. An empty piece, e.g. from "A,,B",
        /// is skipped, but the command's list is still created.
        /// </summary>
        private void AddToTheTable(Dictionary<string, List<string>> table, string commandID, string validFor)
        {
            if (table != null)
            {
                if (commandID != string.Empty && validFor != string.Empty)
                {
                    if (!table.ContainsKey(commandID))
                    {
                        //First time for this command id
                        table[commandID] = new List<string>();
                    }
                    List<string> tagList = table[commandID];
                    // Branch chosen by the field, which both loaders set to match the isOwner
                    // argument before calling, so from HandleEntries only the first branch runs.
                    if (isCommmandOwner)
                    {
                        //Snapin is the owner
                        if (!tagList.Contains(validFor))
                        {
                            tagList.Add(validFor);
                        }
                    }
                    else
                    {
                        //If the called type, the one that was passed to be checked on, and the type being
                        //processed are the same
                        if (ownerType.Equals(validFor) && !tagList.Contains(validFor))
                        {
                            tagList.Add(validFor);
                        }
                    }
                }//end of if
            }
        }

        //Parameters: Type of SnapIn - Result: List of Commands defined for this SnapIn

        public List<string> GetValidIDsForInstance(System.Type type)
        {
            // Matches the owner tables against the type, then adds or removes the caller's
            // non-owner commands. With a null type, only commands marked ValidForAll are returned.
            List<string> validResultList = new List<string>(); 
            List<string> invalidResultList = new List<string>(); 
            List<string> partialResultList = null;
            List<string> resultListWithNonOwnerCommands = null;

            // A null type becomes the ValidForAll marker, which OnlyMostGenericCommands then
            // recognises.
            string typeString = SetTypeString(type); //the snapin's type name
            
            // Collects command IDs whose instance include list names this type or the marker; the
            // exclude table is matched the same way.
            AddToList(validOnInstance, validResultList, typeString);
            AddToList(nonValidOnInstance, invalidResultList, typeString);

            if (OnlyMostGenericCommands(typeString))
            {
                return validResultList;
            }

            // Unlike GetValidIDsForType, this passes the instance exclusion table, so exclude-only
            // instance commands join the result for types they do not list.
            partialResultList = GetResultList(validResultList, validOnInstance, invalidResultList, nonValidOnInstance);

            // TryGetValue leaves the list null when the caller type has no non-owner entries.
            validOnInstanceNonOwner.TryGetValue(typeString, out List<string> validResult);
            nonValidOnInstanceNonOwner.TryGetValue(typeString, out List<string> invalidResult);

            // Empty or absent non-owner details together with an empty owner result fall back to
            // every owned command, so a type no table mentions gets them all.
            if (NoDetailsDefined(validResult, invalidResult))
            {
                if (partialResultList == null || partialResultList.Count == 0)
                {
                    resultListWithNonOwnerCommands = GetAllCommands();
                    return resultListWithNonOwnerCommands;
                }
            }

            // Edits and returns partialResultList itself.
            resultListWithNonOwnerCommands = BrushResultList(partialResultList, validResult, invalidResult); 


            return resultListWithNonOwnerCommands;
        }


        private bool OnlyMostGenericCommands(string typeString)
        {
            // True only for a null type, because SetTypeString maps null to this string and any
            // real type yields its Name.
            if (typeString == applicableToAllTypesString)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses Type.Name, so types of the same name in different namespaces share one entry.
        /// </summary>
        private string SetTypeString(Type type)
        {
            string typeString = string.Empty;
            if (null == type)
            {
                typeString = applicableToAllTypesString;
            }
            else
            {
                typeString = type.Name;
            }
            return typeString;
        }


        //Adds the non owner includes to the partial result and removes the non owner excludes from it.
        private List<string> BrushResultList(List<string> partialResultList, List<string> includeNonOwnerList, List<string> excludeNonOwnerList)
        {
            // Includes are appended without duplicates; excludes are removed afterwards, so a
            // command both included and excluded ends up absent.
            if (includeNonOwnerList != null)
            {
                foreach (string include in includeNonOwnerList)
                {
                    if (!partialResultList.Contains(include))
                    {
                        partialResultList.Add(include);
                    }
                }
            }

            if (excludeNonOwnerList != null)
            {
                partialResultList.RemoveAll(excludeNonOwnerList.Contains);  //the exclude always overrules the include
            }
            return partialResultList;
        }

        /// <summary>
        /// Only commands defined with an owner are in this map; non-owner-only commands never
        /// appear through this fallback.
        /// </summary>
        private List<string> GetAllCommands()
        {
            return commandTypeMap.Keys.ToList();
        }

        /// <summary>
        /// Starts with every matched include, then adds each command that has any exclusion entry.
        /// When excludeList is non-empty, commands in it are skipped. Example: excludeEnum {Cmd2:
        /// [Motor]}; for Motor, excludeList is [Cmd2] and Cmd2 stays out; for Drive, excludeList is
        /// empty and Cmd2 is added.
        /// </summary>
        private List<string> GetResultList(List<string> includeList, Dictionary<string, List<string>> includeEnum, List<string> excludeList, Dictionary<string, List<string>> excludeEnum)
        {
            List<string> resultList = new List<string>();

            List<string> excludeLister = excludeList.ToList();

            if (includeList?.Count > 0)
            {
                foreach (string value in includeList)
                {
                    resultList.Add(value);
                }
            }

            if (excludeLister.Count > 0)
            {
                foreach (KeyValuePair<string, List<string>> pair in excludeEnum)
                {
                    if (!excludeList.Contains(pair.Key) && !resultList.Contains(pair.Key))
                    {
                        resultList.Add(pair.Key); 
                    }
                }

            }
            else
            {
                foreach (KeyValuePair<string, List<string>> pair in excludeEnum)
                {
                    if (!resultList.Contains(pair.Key))
                    {
                        resultList.Add(pair.Key);
                    }
                }
            }

            return resultList;
        }


        /// <summary>
        /// Adds a table key once for every element of its list that equals tString, or the
        /// ValidForAll marker, after trimming and invariant lower-casing. A list holding both
        /// "Motor" and " motor" adds the key twice for Motor.
        /// </summary>
        private void AddToList(Dictionary<string, List<string>> table, List<string> resultList, string tString)
        {
            foreach (KeyValuePair<string, List<string>> pair in table)
            {
                foreach (String element in pair.Value)
                {
                    if (element.Trim().ToLower(XmlDataSupplier.InvariantCultureInfo) == tString.Trim().ToLower(XmlDataSupplier.InvariantCultureInfo))
                    {
                        resultList.Add(pair.Key);
                    }
                    else if (element.Trim().ToLower(XmlDataSupplier.InvariantCultureInfo) == (validString.ToLower(XmlDataSupplier.InvariantCultureInfo)))
                    {
                        resultList.Add(pair.Key);
                    }
                    
                }
            }
        }

        /// <summary>
        /// Same combination as the instance query, but on the type-level tables. A null type
        /// returns null rather than a list.
        /// </summary>
        public List<string> GetValidIDsForType(System.Type type)
        {
            List<string> validResultList = new List<string>();
            List<string> nonValidResultList = new List<string>();

            List<string> partialResultList = null;
            List<string> resultListWithNonOwnerCommands = null;
            string typeString = string.Empty;

            if (null != type)
            {
                typeString = type.Name;

                AddToList(validOnType, validResultList, typeString);

                AddToList(nonValidOnType, nonValidResultList, typeString);

                // Exclusion keys are taken from the type exclusion table here.
                partialResultList = GetResultList(validResultList, validOnType, nonValidResultList, nonValidOnType);

                validOnTypeNonOwner.TryGetValue(type.Name, out List<string> validResult);

                nonValidOnTypeNonOwner.TryGetValue(type.Name, out List<string> invalidResult);

                // Unlike the instance query, this tests the owner matches: no type-level include
                // or exclude match for the type returns every owned command and skips the
                // non-owner adjustments.
                if (NoDetailsDefined(validResultList, nonValidResultList))
                {
                    //Starter list with all commands in the resultsLIst
                    resultListWithNonOwnerCommands = GetAllCommands();
                }
                else
                {
                    resultListWithNonOwnerCommands = BrushResultList(partialResultList, validResult, invalidResult);
                }
            }
            return resultListWithNonOwnerCommands;
        }

        /// <summary>
        /// True when both lists are null, or both exist and are empty. One null and one empty list
        /// counts as details being defined.
        /// </summary>
        private bool NoDetailsDefined(List<string> include, List<string> exclude)
        {
            bool NaG = false;
            if (include == null && exclude == null)
            {
                NaG = true;
            }
            else if (include != null && include.Count < 1 && exclude != null && exclude.Count < 1)
            {
                NaG = true;
            }
            return NaG;
        }

        /// <summary>
        /// Shows one modal message box per element, casting each element to string.
        /// </summary>
        private void PrintList(ArrayList list, string where)
        {
            foreach(object t in list)
            {
                MessageBox.Show((string)t + " in:" + where);
            }
        }

        public void CreateContextMenuForInstance(System.Type snapinType, IContextMenuResource contextMenuI)
        {
            // Links are cleared first, so a type with no valid commands leaves the menu empty.
            contextMenuI.ClearLinks();

            List<string> idsList = GetValidIDsForInstance(snapinType);

            // Sorting happens in place and may shorten the list by dropping IDs without a position
            // entry.
            SortList(idsList);

            if (idsList != null && idsList.Count > 0)
            {
                ContextMenuCreator cMenuC = new ContextMenuCreator();
                cMenuC.CreateContextMenu(context, idsList, contextMenuI);
            }
        }

        public void CreateContextMenuForType(System.Type snapinType, IContextMenuResource contextMenuI)
        {
            contextMenuI.ClearLinks();

            List<string> idsList = GetValidIDsForType(snapinType);

            SortList(idsList);

            if (idsList != null && idsList.Count > 0)
            {
                ContextMenuCreator cMenuC = new ContextMenuCreator();
                cMenuC.CreateContextMenu(context, idsList, contextMenuI);
            }
        }

        /// <summary>
        /// Returns null instead of a menu when no command applies, including for a null type.
        /// </summary>
        public IContextMenuResource CreateContextMenuForType(System.Type t)
        {
            IContextMenuResource contextMenu = null;
            List<string> idsList = GetValidIDsForType(t);
            SortList(idsList);
            if (idsList != null && idsList.Count > 0)
            {
                ContextMenuCreator cMenuC = new ContextMenuCreator();
                contextMenu = cMenuC.CreateContextMenu(context, idsList);
            }
            return contextMenu;
        }

        public IContextMenuResource CreateContextMenuForInstance(System.Type t)
        {
            IContextMenuResource contextMenu = null;
            List<string> idsList = GetValidIDsForInstance(t);
            SortList(idsList);
            if (idsList != null && idsList.Count > 0)
            {
                ContextMenuCreator cMenuC = new ContextMenuCreator();
                contextMenu = cMenuC.CreateContextMenu(context, idsList);
            }
            return contextMenu;
        }

        /// <summary>
        /// Rewrites the list in place in category, then position, order. Example: two Middle
        /// commands at positions 10 and 1000 end up in that order. List.Sort is not stable, so
        /// equal category and position may come out in any order.
        /// </summary>
        private void SortList(List<string> list)
        {
            if (list == null)
            {
                return;
            }

            List<PositionWrapper> sortingList = new List<PositionWrapper>();

            foreach (string key in list)
            {
                // IDs without a PositionerTable entry are silently removed from the caller's list.
                if (null != key && true == PositionerTable.TryGetValue(key, out PositionWrapper pw))
                {
                    sortingList.Add(pw);
                }
            }

            sortingList.Sort(new MenuPositionComparer());

            list.Clear();

            foreach (PositionWrapper pw in sortingList)
            {
                list.Add(pw.CommandID);
            }
        }

        /// <summary>
        /// Looks only at owner tables keyed by command ID; a command defined only without an owner
        /// is keyed by caller type and is not reported.
        /// </summary>
        public bool IsGlobalCommand(string intName)
        {
            if ((validOnInstance != null && validOnInstance.ContainsKey(intName)) ||
                (nonValidOnInstance != null && nonValidOnInstance.ContainsKey(intName)) ||
                (validOnType != null && validOnType.ContainsKey(intName)) ||
                (nonValidOnType != null && nonValidOnType.ContainsKey(intName)))
            {
                return true;
            }
            return false;
        }

        public bool CommandEnabled(string commandID, System.Type t)
        {
            // Type-level only; a null type gives a null list and therefore false.
            List<string> idsList = GetValidIDsForType(t);
            if (idsList != null && idsList.Contains(commandID))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region ILoadable Members

        /// <summary>
        /// Registers this handler as the context's IGlobalCommandHandler; the cast throws
        /// InvalidCastException when the context is not an IServiceContainer.
        /// </summary>
        public bool Attach(IContext context)
        {
            this.context = context;
            ((IServiceContainer)this.context).AddService(typeof(IGlobalCommandHandler), this);
            return true;
        }

        public void PostAttach()
        {
        }

        public PreDetachResult PreDetach(bool canCloseQuery)
        {
            // Never blocks closing.
            return PreDetachResult.CanClose;
        }

        public void Detach()
        {
        }
        #endregion
    }

    /// <summary>
    /// Immutable sort key that SortList reads back by command ID; the constructor overwrites both
    /// field defaults.
    /// </summary>
    internal class PositionWrapper
    {
        private string commandID;
        private int position = 1000;
        private Categories category = Categories.Bottom;

        public PositionWrapper(int pos, Categories cat, string commID)
        {
            position = pos;
            category = cat;
            commandID = commID;
        }

        public int Position
        {
            get
            {
                return position;
            }
        }

        public Categories Category
        {
            get
            {
                return category;
            }
        }

        public string CommandID
        {
            get
            {
                return commandID;
            }
        }
    }

    internal class MenuPositionComparer : IComparer<PositionWrapper>
    {
        public int Compare(PositionWrapper x, PositionWrapper y)
        {
            if (x != null && y != null)
            {
                // Ordering follows the underlying values of the Categories enum first, then
                // ascending Position.
                int result = x.Category.CompareTo(y.Category);
                if (result == 0)
                {
                    result = x.Position.CompareTo(y.Position);
                }
                return result;
            }
            // Any null argument compares as smaller, whichever side it is on.
            return -1;
        }
    }
}
