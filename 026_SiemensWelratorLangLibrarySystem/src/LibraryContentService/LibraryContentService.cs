using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;


using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.UserProjectManagement.BL;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.LibraryService.Properties;
using Siemens.Welrator.LibraryService.Properties.PLDesign;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;

using System.Collections.Generic;
using Siemens.Welrator.Lang.Library.SystemLibrary.Internal;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryServices;
using Siemens.Automation.ProjectManager;
using Siemens.Welrator.Lang.Library.SystemLibrary.Interfaces;
using Siemens.Automation.ObjectFrame.ReleaseManagement;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame.SynchronizationObject;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Automation.ObjectFrame.Basics;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.Spec;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
	/// <summary>
	/// ?berarbeitete Version von LIBRARYSERVICE, die unter anderem anstellen des Catalogs
	/// auf den Objekten in SysLibProject direkt arbeitet.
	/// </summary>
	/// 
	/// Archivierte Versionen sind tats?chlich zum Teil mit der alten Bibliothek inkompatibel,
	/// da sich die Formate im Projektstand ?ndern k?nnen.
	/// Deshalb haben wir auch von FREEZE read-only-Referenzen auf das Objekt
	/// auf REFERENCE auf das Objekt ge?ndert.
    sealed internal class LibraryContentService : IDlc, ILibraryContentServiceInternal, ILibraryContentService
	{
		#region Fields

		private IWorkingContext m_WorkingContext;
		private LibraryVersionService m_LibraryVersionService;
		private LcsResourceManager m_UnprofiledLcsResourceManager;

		internal static Guid s_libGuidInternalLibrary = new Guid("300E7825-FE7B-4c97-89F3-4F5A06BD5CFA");
		private static Guid wwwInstructionTypeGuid = new Guid("9104E689-8DDB-4D68-8D0E-1473D7FE2367");
		/// <summary>
		/// Type GUIDs of multicore elements; CheckMddAttributesInstructionSpecific forbids them
		/// unless the feature toggle is on and the element is otherwise enabled.
		/// </summary>
		private static List<Guid> s_MultiCoreTypeGuids = new List<Guid>()
		{
			new Guid("8D23E7BB-6789-41E8-A7BF-FACFADCCA7AB"),
			new Guid("05DFA982-741E-4E54-B0D2-044299A1A802"),
			new Guid("1231134D-C776-4814-93F4-7B3FC2D90FCD")
		};

		#endregion


		#region Members


		/// <summary>
		/// Cache from version GUID to loaded library object; filled only by LoadObjectFromLibrary
		/// and replaced wholesale by ReloadLibraryContent.
		/// </summary>
		private PEDictionary<Guid, ICoreObject> m_VersionGuidCoreObjHt = new PEDictionary<Guid, ICoreObject>();
		/// <summary>
		/// Two-level least-recently-used cache: library object, then part name, then part. At most
		/// 25 library objects are kept, each with at most 20 parts.
		/// </summary>
		private PELeastRecentlyUsedCache<ICoreObject, PELeastRecentlyUsedCache<string, ICoreObject>> m_TypeObjNameHtPartHt = new PELeastRecentlyUsedCache<ICoreObject, PELeastRecentlyUsedCache<string, ICoreObject>>(25);

		#region Events
		/// <summary>
		/// Notification event indicating, that a project-profile wide change has been performed.
		/// </summary>
		public event EventHandler<ProjectProfileChangedEventArgs> ProjectProfileChangedEvent;
		#endregion
		#endregion


		#region public methods
        /// <summary>
        /// This method requests this library content service instance to fire the ProjectProfileChangedEvent.
        /// </summary>
        /// <param name="controllerTarget">The controller target for which the event should be fired.</param>
        /// <param name="doNotification">If set, this is forwared to the notification handler.</param>
        public void FireProjectProfileChangedEvent(ICoreObject controllerTarget, bool doNotification)
        {
            if (ProjectProfileChangedEvent != null)
            {
                ProjectProfileChangedEvent(this, new ProjectProfileChangedEventArgs(controllerTarget, doNotification));
            }
        }

        #endregion public methods

        #region IDlc Members

        bool IDlc.Attach(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }
            m_WorkingContext = workingContext;
            return true;
        }

        void IDlc.PostAttach()
        {
        }

        void IDlc.PreDetach()
        {
        }

        /// <summary>
        /// Unloads the unprofiled resource manager and drops both caches, so no lookup method may
        /// be called again until Attach sets a new working context.
        /// </summary>
        void IDlc.Detach()
        {
            m_LibraryVersionService = null;
            m_UnprofiledLcsResourceManager?.Unload();
            m_UnprofiledLcsResourceManager = null;
            m_VersionGuidCoreObjHt = null;
            m_TypeObjNameHtPartHt = null;
            m_WorkingContext = null;
        }

        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            return null;
        }

        PreDetachResults IDlc.CanUnload => PreDetachResults.Ok;

        string IDlc.ClassName => GetType().FullName;

        IWorkingContext IDlc.WorkingContext => m_WorkingContext;

        #endregion IDlc Members

        #region private Methods
        /// <summary>
        /// This method interpret the MDD-like attributes and compare them with the information available on the project.
        /// The project-specific information may be available in the MDD.
        /// </summary>
        /// <param name="plcSpecifica">The project-specific information.</param>
        /// <param name="iMddService">The MDD service for the specific project.</param>
        /// <returns>
        /// Returns one out of 3 states: 
        /// <b>0</b> : no restriction are broken or no information available,
        /// <b>1</b> : restrictions are broken 
        /// <b>2</b> : for toolchain correctness restriction are broken (like Ablauffaehig == false)
        /// </returns>
        internal static LCSFilterResults CheckMddAttributes(InternalElementPLCSpezifica plcSpecifica, IMDDService iMddService)
        {
            // Reused as the out value of every SpecificName lookup below; each TryGetValue
            // overwrites it before it is read.
            string productVersions;

            if (plcSpecifica.SpecificName.TryGetValue("SFB", out productVersions))
            {
                // The value holds space-separated numbers. A double space or trailing space gives
                // an empty entry, and int.Parse throws on it.
                string[] sfbs = productVersions.Split(' ');

                foreach (string sfb in sfbs)
                {
                    // Blocks listed as optional are skipped, so the controller does not have to
                    // provide them.
                    if ((plcSpecifica.OptionalUsedSfBs == null) || (!plcSpecifica.OptionalUsedSfBs.Contains(sfb)))
                    {
                        if (!iMddService.EditAttributes.SfbVersionDictionary.ContainsKey(int.Parse(sfb)))
                        {
                            return LCSFilterResults.Disabled;
                        }
                    }
                }
            }

            if (plcSpecifica.NeededSfBs != null)
            {
                foreach (KeyValuePair<string, string> sfb in plcSpecifica.NeededSfBs)
                {
                    if ((plcSpecifica.OptionalUsedSfBs == null) || (!plcSpecifica.OptionalUsedSfBs.Contains(sfb.Key)))
                    {
                        // Needs both presence and a minimum version. For example, needed "3" means
                        // a controller entry of 2 disables the element, while 3 or 4 keeps it.
                        if (!iMddService.EditAttributes.SfbVersionDictionary.ContainsKey(int.Parse(sfb.Key)) ||
                            iMddService.EditAttributes.SfbVersionDictionary[int.Parse(sfb.Key)] < int.Parse(sfb.Value))
                        {
                            return LCSFilterResults.Disabled;
                        }
                    }
                }
            }


            if (plcSpecifica.SpecificName.TryGetValue("SFC", out productVersions))
            {
                string[] sfcs = productVersions.Split(' ');

                foreach (string sfc in sfcs)
                {
                    if ((plcSpecifica.OptionalUsedSfCs == null) || (!plcSpecifica.OptionalUsedSfCs.Contains(sfc)))
                    {
                        if (!iMddService.EditAttributes.SfcVersionDictionary.ContainsKey(int.Parse(sfc)))
                        {
                            return LCSFilterResults.Disabled;
                        }
                    }
                }
            }

            if (plcSpecifica.NeededSfCs != null)
            {
                foreach (KeyValuePair<string, string> sfc in plcSpecifica.NeededSfCs)
                {
                    if ((plcSpecifica.OptionalUsedSfCs == null) || (!plcSpecifica.OptionalUsedSfCs.Contains(sfc.Key)))
                    {
                        if (!iMddService.EditAttributes.SfcVersionDictionary.ContainsKey(int.Parse(sfc.Key)) ||
                            iMddService.EditAttributes.SfcVersionDictionary[int.Parse(sfc.Key)] < int.Parse(sfc.Value))
                        {
                            return LCSFilterResults.Disabled;
                        }
                    }
                }
            }

            if (plcSpecifica.NeededDataTypes != null)
            {
                foreach (string sdt in plcSpecifica.NeededDataTypes)
                {
                    // Data type names are compared in upper case, so the set on the controller
                    // side must hold upper-case names.
                    if (!iMddService.EditAttributes.AllAndSysReachableDataTypes.Contains(sdt.ToUpperInvariant()))
                    {
                        return LCSFilterResults.Disabled;
                    }
                }
            }

            if (plcSpecifica.SpecificName.TryGetValue("SDT", out productVersions))
            {
                // SDT indices are checked only on controllers whose edit attributes expose the
                // extended interface; on others the requirement is ignored.
                if (iMddService.EditAttributes is IMDDPlusServiceEdit mddPlusServiceEdit)
                {
                    string[] sdts = productVersions.Split(' ');

                    foreach (string mddIndex in sdts)
                    {
                        if (!mddPlusServiceEdit.SDTList.Contains(int.Parse(mddIndex)))
                        {
                            return LCSFilterResults.Disabled;
                        }
                    }
                }
            }

            if (plcSpecifica.NeededSdTs != null)
            {
                if (iMddService.EditAttributes is IMDDPlusServiceEdit mddPlusServiceEdit)
                {
                    foreach (string mddIndex in plcSpecifica.NeededSdTs)
                    {
                        if (!mddPlusServiceEdit.SDTList.Contains(int.Parse(mddIndex)))
                        {
                            return LCSFilterResults.Disabled;
                        }
                    }
                }
            }

            if (plcSpecifica.SpecificName.TryGetValue("FB", out productVersions))
            {
                string[] fbs = productVersions.Split(' ');

                foreach (string fb in fbs)
                {
                    // Each listed FB number must lie within the controller's FB range, bounds
                    // included.
                    if ((int.Parse(fb) > iMddService.EditAttributes.FBRange.MaxValue) || (int.Parse(fb) < iMddService.EditAttributes.FBRange.MinValue))
                    {
                        return LCSFilterResults.Disabled;
                    }
                }

            }

            if (plcSpecifica.SpecificName.TryGetValue("FC", out productVersions))
            {
                string[] fcs = productVersions.Split(' ');

                foreach (string fc in fcs)
                {
                    if ((int.Parse(fc) > iMddService.EditAttributes.FCRange.MaxValue) || (int.Parse(fc) < iMddService.EditAttributes.FCRange.MinValue))
                    {
                        return LCSFilterResults.Disabled;
                    }
                }
                
            }

            if (plcSpecifica.NeededBooleanFeatures != null)
            {
                foreach (string key in plcSpecifica.NeededBooleanFeatures.Keys)
                {
                    bool mddFeature;
                    // SUCCESS compares the value, NoObject disables the element, and any other
                    // result code throws instead of being silently accepted.
                    MDDDirectAccessResult returnValue = iMddService.BooleanDirectAccess(key, out mddFeature);
                    if (returnValue == MDDDirectAccessResult.SUCCESS)
                    {
                        if (mddFeature != plcSpecifica.NeededBooleanFeatures[key])
                        {
                            return LCSFilterResults.Disabled;
                        }
                    }
                    else if (returnValue == MDDDirectAccessResult.NoObject)
                    {
                        return LCSFilterResults.Disabled;
                    }
                    else // Unknown Return Value
                    {
                        throw new BlockLogicException("Unhandled return-code for BooleanDirectAccess: " + returnValue.ToString());
                    }
                }
            }

            if (plcSpecifica.NeededIntegerFeatures != null)
            {
                foreach (string key in plcSpecifica.NeededIntegerFeatures.Keys)
                {
                    int mddFeature;
                    MDDDirectAccessResult returnValue = iMddService.IntegerDirectAccess(key, out mddFeature);
                    if (returnValue == MDDDirectAccessResult.SUCCESS)
                    {
                        // The relation states what the controller value must satisfy against the
                        // required value. For example, "GE" with value 5 rejects 4 and accepts 5
                        // or more.
                        switch (plcSpecifica.NeededIntegerFeatures[key].Relation)
                        {
                            case "LT":
                                if (mddFeature >= plcSpecifica.NeededIntegerFeatures[key].Value)
                                {
                                    return LCSFilterResults.Disabled;
                                }
                                break;
                            case "GT":
                                if (mddFeature <= plcSpecifica.NeededIntegerFeatures[key].Value)
                                {
                                    return LCSFilterResults.Disabled;
                                }
                                break;
                            case "LE":
                                if (mddFeature > plcSpecifica.NeededIntegerFeatures[key].Value)
                                {
                                    return LCSFilterResults.Disabled;
                                }
                                break;
                            case "GE":
                                if (mddFeature < plcSpecifica.NeededIntegerFeatures[key].Value)
                                {
                                    return LCSFilterResults.Disabled;
                                }
                                break;
                            case "EQ":
                                if (mddFeature != plcSpecifica.NeededIntegerFeatures[key].Value)
                                {
                                    return LCSFilterResults.Disabled;
                                }
                                break;
                            // An unknown relation string throws, so new relations must be added
                            // here before data uses them.
                            default:
                                throw new BlockLogicException("Unhandled relation for IntegerDirectAccess: " + plcSpecifica.NeededIntegerFeatures[key].Relation);
                        }
                    }
                    else if (returnValue == MDDDirectAccessResult.NoObject)
                    {
                        return LCSFilterResults.Disabled;
                    }
                    else // Unknown Return Value
                    {
                        throw new BlockLogicException("Unhandled return-code for IntegerDirectAccess: " + returnValue.ToString());
                    }
                }
            }

            // Language levels of 0 or 1 are never checked, so only requirements above level 1 can
            // disable an element.
            if (plcSpecifica.NeededLl > 1)
            {
                if (iMddService.CompileAttributes is IMDDPlusServiceCompile mddPlusServiceCompile)
                {
                    if (plcSpecifica.NeededLl > mddPlusServiceCompile.LanguageLevel)
                    {
                        return LCSFilterResults.Disabled;
                    }
                }
                else
                {
                    // On controllers without compile attributes of the extended interface, a level
                    // requirement is tolerated only for entries that have a "UDT" specific name;
                    // any other entry throws.
                    if (!plcSpecifica.SpecificName.ContainsKey("UDT"))
                    {
                        throw new BlockLogicException("Attribut NeededLanguageLevel is not allowed for classic PLCs at instructions! Found at Element: '" + plcSpecifica.SpecificName["LDT"] + "'");
                    }
                }
            }
            // Reached only when every requirement passes or was not checked.
            return LCSFilterResults.Enabled;
        }

        /// <summary>
        /// Combines all subscribed filter callbacks. Forbidden from any source wins immediately.
        /// Disabled is sticky and is never lowered back to Enabled by a later callback.
        /// </summary>
        private static LCSFilterResults GetFilterElementResult(LCSDefines.FilterCallBack filterCallBack, GuiElementNode guiElementNode, IMDDService iMddService, string plc)
        {
            //Default Enabled wenn keine callbacks vorhanden
            LCSFilterResults elementState = LCSFilterResults.Enabled;
            // With no callback subscribed, the MDD checks inside the loop never run, so the
            // element stays Enabled even for a known controller.
            if (filterCallBack != null)
            {
                foreach (LCSDefines.FilterCallBack callback in filterCallBack.GetInvocationList())
                {
                    var displayState = callback(guiElementNode as IFilterElement);
                    //Wenn ein element mal verboten ist wird es überall verboten
                    if (LCSFilterResults.Forbidden == displayState)
                    {
                        return LCSFilterResults.Forbidden;
                    }
                    //Falls ein Element auf verboten gesetzt wird soll es nicht mehr auf erlaubt geändert werden
                    if (LCSFilterResults.Disabled == displayState)
                    {
                        elementState = LCSFilterResults.Disabled;
                    }
                    //Check MDD Features
                    if(iMddService != null)
                    {
                        // The controller checks run again once per callback. The element must have
                        // an entry for this PLC family, or the indexer throws.
                        displayState = CheckMddAttributes(((InternalElementNode)guiElementNode.InternalNodeProperty).PlcSpecificaHt[plc], iMddService);
                        if(LCSFilterResults.Forbidden == displayState)
                        {
                            return LCSFilterResults.Forbidden;
                        }
                        if (LCSFilterResults.Disabled == displayState)
                        {
                            elementState = LCSFilterResults.Disabled;
                        }

                        // Gets the state built up so far, so a multicore element that is already
                        // Disabled is turned into Forbidden.
                        displayState = CheckMddAttributesInstructionSpecific(guiElementNode, iMddService, elementState);
                        if (LCSFilterResults.Forbidden == displayState)
                        {
                            return LCSFilterResults.Forbidden;
                        }

                        if (LCSFilterResults.Disabled == displayState)
                        {
                            elementState = LCSFilterResults.Disabled;
                        }
                    }
                }
            }
            return elementState;
        }

        /// <summary>
        /// Returns only Forbidden or Enabled; the incoming state is read for multicore types and
        /// never passed through.
        /// </summary>
        internal static LCSFilterResults CheckMddAttributesInstructionSpecific(IGuiElementNode guiElementNode, IMDDService iMddService, LCSFilterResults displayState)
        {
            if (guiElementNode.TypeGUID == wwwInstructionTypeGuid)
            {
                if (iMddService.CompileAttributes is IMDDPlusServiceCompile mddPlusServiceCompile)
                {
                    if (mddPlusServiceCompile.IsMarsPlc)
                    {
                        return LCSFilterResults.Forbidden;
                    }
                }
            }
            else if (s_MultiCoreTypeGuids.Contains(guiElementNode.TypeGUID))
            {
                //Don't add multiCore elements to the toolbox when feature flag is disabled or PLC doesn't support multiCore
                if (!FeatureMultiCore.IsFeatureEnabled() || displayState != LCSFilterResults.Enabled)
                {
                    return LCSFilterResults.Forbidden;
                }
            }

            return LCSFilterResults.Enabled;
        }

        private static GuiElementNode AppendGuiElement(LCSDefines.FilterCallBack filterCallBack, InternalElementNode internalElementNode, InternalElementPLCSpezifica internalElementPLCSpezifica,
                                                        InternalElementLangSpezifica internalElementLangSpezifica, IMDDService iMddService, string plc)
        {
            GuiElementNode guiElementNode;
            LCSFilterResults displayState;
            guiElementNode = new GuiElementNode(internalElementNode, internalElementPLCSpezifica, internalElementLangSpezifica);
            displayState = GetFilterElementResult(filterCallBack, guiElementNode, iMddService, plc);
            // Forbidden elements are dropped from the tree entirely; Disabled ones stay in and are
            // shown with that state.
            if (displayState == LCSFilterResults.Enabled || LCSFilterResults.Disabled == displayState)
            {
                guiElementNode.DisplayState = displayState;
                return guiElementNode;
            }
            return null;
        }

        /// <summary>
        /// Builds the GUI copy of one folder and returns null when nothing under it survives
        /// filtering, so empty folders never appear. Category folders recurse; other structure
        /// folders are treated as holding only element nodes.
        /// </summary>
        private static GuiStructureNode GetBasicTreeFolder(LCSDefines.FilterCallBack filterCallBack, InternalStructureNode internalStructureNode, IMDDService iMddService, string plc)
        {
            GuiStructureNode guiStructureNode = null;

            foreach (InternalNode internalNode in internalStructureNode.InternalNodeList)
            {
                GuiStructureNode guiStructureNodeFolder = null;
                if (internalNode is InternalStructureNode internaStructureNode)
                {
                    if (internaStructureNode.StructureType == LCSStructureTypes.Categories)
                    {
                        guiStructureNodeFolder = GetBasicTreeFolder(filterCallBack, internaStructureNode, iMddService, plc);
                        if (guiStructureNodeFolder != null)
                        {
                            if (guiStructureNode == null)
                            {
                                // Parent and subfolder nodes are created lazily, only when the
                                // first child survives, which keeps empty branches out of the
                                // result.
                                guiStructureNode = new GuiStructureNode(internalStructureNode);
                            }
                            guiStructureNode.GuiNodeList.Add(guiStructureNodeFolder);
                        }
                    }
                    else
                    {
                        // The cast in the foreach throws if a non-category folder holds anything
                        // other than element nodes.
                        foreach (InternalElementNode internalElementNode in internaStructureNode.InternalNodeList)
                        {
                            if (internalElementNode.PlcSpecificaHt.TryGetValue(plc, out InternalElementPLCSpezifica internalElementPLCSpezifica))
                            {
                                // One GUI node is added per language of the element on this PLC
                                // family.
                                foreach (string lang in internalElementPLCSpezifica.LangSpezificaHt.Keys)
                                {
                                    //Und noch pr?fen ob die jetzige Sprache f?r die PLC verf?gbar ist.
                                    if ((null == internalElementPLCSpezifica.LangSpezificaHt[lang].EqualLangs) || (!internalElementPLCSpezifica.LangSpezificaHt[lang].EqualLangs.Contains(lang)))
                                    {
                                        GuiElementNode guiElementNode = AppendGuiElement(filterCallBack, internalElementNode, internalElementPLCSpezifica, internalElementPLCSpezifica.LangSpezificaHt[lang], iMddService, plc);
                                        if (guiElementNode != null)
                                        {
                                            if (guiStructureNode == null)
                                            {
                                                guiStructureNode = new GuiStructureNode(internalStructureNode);
                                            }
                                            if (guiStructureNodeFolder == null)
                                            {
                                                guiStructureNodeFolder = new GuiStructureNode(internaStructureNode);
                                                guiStructureNode.GuiNodeList.Add(guiStructureNodeFolder);
                                            }

                                            guiStructureNodeFolder.GuiNodeList.Add(guiElementNode);
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
                else if (internalNode is InternalElementNode internalElementNode && internalElementNode.PlcSpecificaHt.TryGetValue(plc, out InternalElementPLCSpezifica internalElementPLCSpezifica))
                {
                    foreach (string lang in internalElementPLCSpezifica.LangSpezificaHt.Keys)
                    {
                        //Und noch pr?fen ob die jetzige Sprache f?r die PLC verf?gbar ist.
                        if ((null == internalElementPLCSpezifica.LangSpezificaHt[lang].EqualLangs) || (!internalElementPLCSpezifica.LangSpezificaHt[lang].EqualLangs.Contains(lang)))
                        {
                            GuiElementNode guiElementNode;
                            guiElementNode = AppendGuiElement(filterCallBack, internalElementNode, internalElementPLCSpezifica, internalElementPLCSpezifica.LangSpezificaHt[lang], iMddService, plc);
                            if (guiElementNode != null)
                            {
                                if (guiStructureNode == null)
                                {
                                    guiStructureNode = new GuiStructureNode(internalStructureNode);
                                }
                                guiStructureNode.GuiNodeList.Add(guiElementNode);
                            }
                        }
                    }
                }
            }
            return guiStructureNode;
        }

        /// <summary>
        /// Returns all unprofiled instructions of  all installed IEC libraries
        /// </summary>
        /// <param name="filterCallBack"></param>
        public IGuiNode[] GetUnprofiledBasicTree(LCSDefines.FilterCallBack filterCallBack, string libraryPlcFamily)
        {
            // Created on first use and kept until Detach; the same instance also serves
            // GetDependantElementVersions and GetNeededElementVersions.
            if (m_UnprofiledLcsResourceManager == null)
            {
                m_UnprofiledLcsResourceManager = new LcsResourceManager(m_WorkingContext, true);
            }

            // Without a controller target there is no MDD service, so only the callbacks filter,
            // and the PLC family comes from the caller.
            IGuiNode[] guiNodes = GetBasicTree(filterCallBack, null, libraryPlcFamily, m_UnprofiledLcsResourceManager);

            return guiNodes;
        }

        /// <summary>
        /// Method to make the whole tree availible
        /// Sorted with a callback written by Other
        /// </summary>
        /// <param name="filterCallBack"></param>
        public IGuiNode[] GetBasicTree(LCSDefines.FilterCallBack filterCallBack, ICoreObject controllerTarget)
        {
            // The plc argument is passed as null because the overload derives it from the
            // controller target.
            return GetBasicTree(filterCallBack, controllerTarget, null, LibraryContent);
        }

        public IGuiNode[] GetBasicTree(LCSDefines.FilterCallBack filterCallBack, ICoreObject controllerTarget, string plc, LcsResourceManager lcsResourceManager)
        {
            IMDDService mddService = null;

            // A non-null controller overrides any plc argument with its own family.
            if (controllerTarget != null)
            {
                mddService = controllerTarget.GetTargetInfo().MDD;
                plc = LCSDefines.GetLibraryPLCFamily(controllerTarget);
            }

            List<GuiStructureNode> resultList = new List<GuiStructureNode>();
 
            for(int i = 0; i < lcsResourceManager.InternalPaletteNodeList.Count; i++)
            {
                InternalNode internalNode = lcsResourceManager.InternalPaletteNodeList[i];
                for (int j = 0; j < internalNode.InternalNodeList.Count; j++)
                {
                    InternalNode internalStructureNode = internalNode.InternalNodeList[j];
                    // Every second-level palette node must be a structure node, or the cast
                    // throws.
                    GuiStructureNode guiStructureNode = GetBasicTreeFolder(filterCallBack, (InternalStructureNode)internalStructureNode, mddService, plc);
                    if (guiStructureNode != null)
                    {
                        resultList.Add(guiStructureNode);
                    }
                }
            }
            return resultList.ToArray();

        }

        public Guid[] GetDependantElementVersions(Guid versionGuid)
        {
            if (m_UnprofiledLcsResourceManager == null)
            {
                m_UnprofiledLcsResourceManager = new LcsResourceManager(m_WorkingContext, true);
            }

            // Returns the distinct version GUIDs of elements derived from the given version, or
            // null when the version is unknown.
            if (m_UnprofiledLcsResourceManager.VersionGuidDerivesToVersionTypeGuidHt.TryGetValue(new PlcLibElementVersionId(versionGuid), out List<InternalElementNode> versiontypeGuids))
            {
                return versiontypeGuids.Select(c => (Guid)c.VersionGuid).Distinct().ToArray();
            }

            return null;
        }



        public Guid[] GetNeededElementVersions(Guid versionGuid)
        {
            if (m_UnprofiledLcsResourceManager == null)
            {
                m_UnprofiledLcsResourceManager = new LcsResourceManager(m_WorkingContext, true);
            }


            // Returns the type GUID keys the given version derives from, or null when the version
            // is unknown or derives from nothing.
            if (m_UnprofiledLcsResourceManager.VersionGuidCommonLibInfoInternalElementNodeHt.TryGetValue(versionGuid, out InternalElementNode internalElementNode))
            {
                if (internalElementNode.DerivedFromVersionTypeGuidHt != null)
                {
                    ICollection<Guid> typeGuids = internalElementNode.DerivedFromVersionTypeGuidHt.Keys;

                    Guid[] versionGuidArr = new Guid[typeGuids.Count];
                    typeGuids.CopyTo(versionGuidArr, 0);
                    return versionGuidArr;
                }
            }

            return null;
        }

        #endregion private Methods

        #region internal methods

        /// <summary>
        /// Both caches are replaced before the reload, so no object from the previous content is
        /// handed out afterwards.
        /// </summary>
        internal void ReloadLibraryContent(string file)
        {
            m_VersionGuidCoreObjHt = new PEDictionary<Guid, ICoreObject>();
            m_TypeObjNameHtPartHt = new PELeastRecentlyUsedCache<ICoreObject, PELeastRecentlyUsedCache<string, ICoreObject>>(25);
            LibraryContent.ReloadLibraryContent(file);
        }

        /// <summary>
        /// Stores a part under its name. Remove-then-add on both levels marks the library object
        /// and the name as most recently used, which keeps them from being evicted.
        /// </summary>
        internal void AddRefObjectToHash(ICoreObject libObj, String objName, ICoreObject part)
        {
            PELeastRecentlyUsedCache<string, ICoreObject> resultHash;
            if (m_TypeObjNameHtPartHt.TryGetValue(libObj, out resultHash))
            {
                // remove first, then add - this is to mark object as recently used
                m_TypeObjNameHtPartHt.Remove(libObj);

                if (resultHash.TryGetValue(objName, out ICoreObject foundPart))
                {
                    resultHash.Remove(objName);
                }
            }
            else
            {
                resultHash = new PELeastRecentlyUsedCache<string, ICoreObject>(20);
            }

            resultHash.Add(objName, part);

            m_TypeObjNameHtPartHt.Add(libObj, resultHash);
        }

        /// <summary>
        /// Returns a cached part if it is still alive. Otherwise it searches the library object's
        /// parts and caches a non-template hit. The result is null when nothing matches.
        /// </summary>
        internal ICoreObject GetRefObject(ICoreObject libObj, String objName)
        {
            bool containsLibObj = false;

            ICoreObject ret;
            PELeastRecentlyUsedCache<string, ICoreObject> resultHash;
            if (m_TypeObjNameHtPartHt.TryGetValue(libObj, out resultHash))
            {
                containsLibObj = true;
                if (resultHash.TryGetValue(objName, out ret))
                {
                    // A deleted or deleting part is evicted, and the library object is re-added so
                    // it still counts as recently used.
                    if (ret.IsDeleted || ret.IsDeleting)
                    {
                        resultHash.Remove(objName);
                        m_TypeObjNameHtPartHt.Remove(libObj);
                        m_TypeObjNameHtPartHt.Add(libObj, resultHash);
                    }
                    else
                    {
                        return ret;
                    }
                }
            }
            ret = null;
            bool genericBlockData = true;
            int blockIndex = -1;
            BlockClass realBlockType = default;
            // Instruction proxies reach their parts through the derives-to relation; other library
            // types use the visible parts relation.
            RelationId libObjPartRelationId = libObj.IsTypeOf(IECPLInstructionProxyData.FullName) ? LibraryTypeData.DerivesTo : LibraryTypeData.VisibleParts;
            using (ICoreObjectCollection parts = libObj.GetLinkedObjects(libObjPartRelationId, GetLinkedObjectsFlags.Stream))
            {
                if ((objName != null) && (parts.Count > 0))
                {
                    // A name such as "SFC" or "SFB" followed by a number is matched by block type
                    // and number instead of by name, so the text after the three-letter prefix
                    // must be a plain integer or int.Parse throws.
                    if (objName.StartsWith("SFC") || objName.StartsWith("SFB"))
                    {
                        genericBlockData = false;
                        string strIndex = objName.Remove(0, 3);
                        blockIndex = int.Parse(strIndex);
                        if (objName.StartsWith("SFC"))
                        {
                            realBlockType = BlockClass.SFC;
                        }
                        else if (objName.StartsWith("SFB"))
                        {
                            realBlockType = BlockClass.SFB;
                        }
                    }

                    foreach (ICoreObject part in parts)
                    {
                        // Template references are skipped here and never cached below.
                        if (part.IsTRef == false)
                        {
                            if (genericBlockData)
                            {
                                if (part.IsTypeOf(CodeBlockData.FullName))
                                {
                                    IGeneralBlockSourceData genData = part.GetAttributeSet<IGeneralBlockSourceData>();

                                    // Code blocks match on their original part name, ignoring case
                                    // under the current culture.
                                    if (objName.Equals(genData.OriginalPartName, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        ret = part;
                                        break;
                                    }
                                }
                                else if (part.IsTypeOf(IECPLSequence.FullName))
                                {
                                    if (objName.Equals(part.GetName(), StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        ret = part;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                IGeneralBlockSourceData genData = part.GetAttributeSet<IGeneralBlockSourceData>();
                                if ((realBlockType.ToBlockType() == genData.BlockType) && (blockIndex == genData.Number))
                                {
                                    ret = part;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // When the library object was already cached, its name cache is reused; otherwise a
            // new one is started with room for 20 parts.
            if (null != ret && false == ret.IsTRef)
            {
                if (false == containsLibObj)
                {
                    resultHash = new PELeastRecentlyUsedCache<string, ICoreObject>(20);
                }
                else
                {
                    // remove first, then add - this is to mark object as recently used
                    m_TypeObjNameHtPartHt.Remove(libObj);
                }

                resultHash.Add(objName, ret);

                m_TypeObjNameHtPartHt.Add(libObj, resultHash);
            }
            return ret;
        }

        /// <summary>
        /// Tries the instruction query first, then the library type query. Only a hit is cached, so
        /// a missing version is looked up again on each call.
        /// </summary>
        private ICoreObject LoadObjectFromLibrary(Guid versionGuid)
        {
            SysLibResourceManager sysLibResourceManager = (SysLibResourceManager)LibraryContent.SysLibResourceManagerInternal;
            ICoreObject libObj = sysLibResourceManager.GetTypeCoreObjectFromLib(QueryOptions.IecplInstructionDataQuery, versionGuid);
            if (libObj == null)
            {
                libObj = sysLibResourceManager.GetTypeCoreObjectFromLib(QueryOptions.IecplLibraryTypeDataQuery, versionGuid);
            }


            if (libObj != null)
            {
                // Dictionary add; the callers reach this only after a cache miss on the same key.
                m_VersionGuidCoreObjHt.Add(versionGuid, libObj);
            }

            return libObj;
        }

        Guid ILibraryContentServiceInternal.GetVersionGuid(Guid typeGuid, ICoreObject controllerTarget)
        {
            return GetVersionGuid(typeGuid, controllerTarget);
        }

        /// <summary>
        /// Search for versionGuid of given typeGuid.
        /// If no versionGuid is found, the latest versionGuid 'which depends on the PLC' will be taken.
        /// The GUIDs are taken from the project without any global checks.
        /// </summary>
        /// <param name="typeGuid"></param>
        /// <returns></returns>
        internal Guid GetVersionGuid(Guid typeGuid, ICoreObject controllerTarget)
        {
            // If an element or lib is frozen/undertaken, this GUID is returned.
            string libVersion = LibraryVersionService.GetLibVersion(typeGuid, controllerTarget);
            if (libVersion == null)
            {
                return Guid.Empty;
            }
            // if versionGuid is not specified, take the latest; otherwise, the specified versionGuid is used.

            string retVersionGuid = null;
            string plcFamily = LCSDefines.GetLibraryPLCFamily(controllerTarget);
            LcsResourceManager.TypeInfoContainer typeInfo = LibraryContent.GetTypeInfo(plcFamily, typeGuid);
            // Library instructions use the latest element version within the library version;
            // everything else, or a miss, falls back to the visualization element version.
            if ("LibInstruction" == typeInfo?.IsLibraryElement)
            {
                retVersionGuid = LibraryVersionService.GetLatestElementVersionGuidByTypeGuid(controllerTarget, typeGuid, libVersion);
            }
            if (retVersionGuid == null)
            {
                retVersionGuid = LibraryVersionService.GetVisualizationElementVersionGuidByTypeGuid(controllerTarget, typeGuid, libVersion);
            }
            Guid versionGuid = retVersionGuid != null ? new Guid(retVersionGuid) : Guid.Empty;
            if (!LibraryContent.CheckIfElementIsAvailableInLibVersion(plcFamily, typeGuid, versionGuid, libVersion))
            {
                return Guid.Empty;
            }

            return versionGuid;
        }

        /// <summary>
        /// Disabled when the type or version is unknown for this family; otherwise the controller
        /// checks decide.
        /// </summary>
        private LCSFilterResults CheckMddAttributes(string plcFamily, Guid typeGuid, Guid versionGuid, ICoreObject controllerTarget)
        {
            if (LibraryContent.TryGetTypeInfo(plcFamily, typeGuid, out LcsResourceManager.TypeInfoContainer typeInfo))
            {
                if (!LibraryContent.VersionGuidCommonLibInfoPLCFamilyHtInternalElementPLCSpezificaHt.TryGetValue(versionGuid, out IDictionary<string, InternalElementPLCSpezifica> versionGuidPlcInternalElementPlcSpezificaHt))
                {
                    return LCSFilterResults.Disabled;
                }
                if (!versionGuidPlcInternalElementPlcSpezificaHt.TryGetValue(plcFamily, out InternalElementPLCSpezifica internalElementPlcSpezifica))
                {
                    return LCSFilterResults.Disabled;
                }
                IMDDService mddService = controllerTarget.GetTargetInfo().MDD; // can't be null, for that is needed the TypeObjectId, which can't be null, cause of if clause above.
                LCSFilterResults result = CheckMddAttributes(internalElementPlcSpezifica, mddService);
                return result;
            }
            return LCSFilterResults.Disabled;
        }

        /// <summary>
        /// Loads or returns an element only when its controller check gives Enabled; the cache is
        /// consulted only after that check.
        /// </summary>
        private ICoreObject GetLibObject(string plcFamily, Guid typeGuid, Guid versionGuid, ICoreObject controllerTarget)
        {
            LCSFilterResults result = CheckMddAttributes(plcFamily, typeGuid, versionGuid, controllerTarget);
            if (result != LCSFilterResults.Enabled)
            {
                return null;
            }

            if (m_VersionGuidCoreObjHt.TryGetValue(versionGuid, out ICoreObject libObj))
            {
                return libObj;
            }
            return LoadObjectFromLibrary(versionGuid);
        }

        /// <summary>
        /// Search for a certain typeGuid contained in directory tree "m_LibDir" lower directory levels (lc_objects).
        /// If no versionGuid is given, the method checks the latest versionGuid.
        /// The library takes first reachable versionGuid within own type structure.
        /// </summary>
        /// <param name="typeGuid">typeGuid of element</param>
        /// <param name="controllerTarget"></param>
        /// <param name="versionGuid"></param>
        /// <returns>CoreObject instance of the searched element</returns>
        public ICoreObject FindTypeByTypeGuid(Guid typeGuid, ICoreObject controllerTarget, out Guid versionGuid)
        {
            // Unlike FindLibraryElement's name path, a null controller throws here.
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }

            // Getting the versionGuid, for future inactive migrated elements over elementVersion, but we
            // don't need the element.
            versionGuid = GetVersionGuid(typeGuid, controllerTarget);

            // check result!
            if (Guid.Empty == versionGuid)
            {
                return null;
            }
            return GetLibObject(LCSDefines.GetLibraryPLCFamily(controllerTarget), typeGuid, versionGuid, controllerTarget);
        }

        /// <summary>
        /// Search for a certain versionGuid contained in directory tree "m_LibDir" lower directory levels (lc_objects).
        /// The library takes first reachable versionGuid within own type structure.
        /// </summary>
        /// <param name="versionGuid">ID of element, a LIBRARY-unique element</param>
        /// <param name="controllerTarget"></param>
        /// <returns>CoreObject instance of the searched element</returns>
        public ICoreObject FindTypeByVersionGuid(Guid versionGuid, ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                // In library scope a missing controller means an element that others depend on has
                // not been created yet, so the message names the ordering files.
                if ("Library" == m_WorkingContext.Scope)
                {
                    throw new BlockLogicException("Searching for LibraryElement with version guid: '" + versionGuid.ToString() + "'. This seems to be an element, which is used by other elements. Please create such elements first and change order in *.libProj (obsolete: use DirectoryOrder.xml and FileOrder.xml)");
                }
                throw new ArgumentNullException(nameof(controllerTarget));
            }
            var plcFamily = LCSDefines.GetLibraryPLCFamily(controllerTarget);
            // The version must be known for the controller's PLC family, or null is returned
            // before anything is loaded.
            if (false == LibraryContent.VersionGuidCommonLibInfoPLCFamilyHtInternalElementPLCSpezificaHt.TryGetValue(versionGuid, out IDictionary<string, InternalElementPLCSpezifica> versionGuidPlcSpezificaHt)
                || false == versionGuidPlcSpezificaHt.ContainsKey(plcFamily))
            {
                return null;
            }

            if (LibraryContent.VersionGuidCommonLibInfoInternalElementNodeHt.TryGetValue(versionGuid, out var internalElementNode))
            {
                return GetLibObject(plcFamily, internalElementNode.TypeGuid, versionGuid, controllerTarget);
            }
            return null;
        }

        /// <summary>
        /// find a block in the library manager by Name
        /// </summary>
        /// <param name="searchName">search name from SimaticLanguage code</param>
        /// <param name="controllerTarget">controllertarget core object</param>
        /// <param name="libNamespace">library namespace
        /// Set libContent default namespace as default parameter
        /// Searching for an element without having an environment will use the default PlcClassicNameDictionary, which is usually for instructions.
        /// call will change at CreateVisibleParts, but the targetReferencedObject, which is used in there does not exist at the creation time in ObjectServices.
        /// It may be enough only to make that call with an reference to the CreateVisibleParts of objectservices, to enforce the PlcClassicNamDities further.
        /// But in a distributed system (Three-Tier) the serialization will happen before the call arrives in the Host.
        /// If its not enough to add the library namespace referenced object to this library, then it will be added in several other points as well, because it is required here.
        /// </param>
        /// <returns></returns>
        public ICoreObject FindLibraryElement(string searchName, ICoreObject controllerTarget, LibraryElementNamespace libNamespace)
        {
            // Prefix forms: "VGUID:<guid>" by version, "GUID:<guid>" by type, and
            // "DVER:<name>:<display version>". A malformed prefixed name falls through to a plain
            // name lookup.
            if (searchName.Contains("VGUID:"))
            {
                string[] tempSplitResult = searchName.Split(':');
                if ((tempSplitResult.Length == 2) && (Guid.TryParse(tempSplitResult[1], out Guid vguid)))
                {
                    return FindTypeByVersionGuid(vguid, controllerTarget);
                }
            }

            if (searchName.StartsWith("GUID:"))
            {
                string[] tempSplitResult = searchName.Split(':');
                if ((tempSplitResult.Length == 2) && (Guid.TryParse(tempSplitResult[1], out Guid tguid)))
                {
                    return FindTypeByTypeGuid(tguid, controllerTarget, out Guid versionGuid);
                }
            }
            string plcFamily = LCSDefines.GetLibraryPLCFamily(controllerTarget);
            if (searchName.StartsWith("DVER:"))
            {
                string[] tempSplitResult = searchName.Split(':');
                if (tempSplitResult.Length == 3)
                {
                    // For example, "DVER:X:V1.2" resolves the type of X in this family, then maps
                    // display version "V1.2" to its version GUID.
                    Guid tguid = LibraryContent.GetTypeGuidByName(tempSplitResult[1], plcFamily, libNamespace);
                    if (Guid.Empty != tguid && LibraryVersionService.TryGetTypeInfo(plcFamily, tguid, out LcsResourceManager.TypeInfoContainer libraryTypeInformationData))
                    {
                        string v = tempSplitResult[2];
                        if (libraryTypeInformationData.DisplayVersionVersionGuidHt.TryGetValue(v, out Guid guid))
                        {
                            return FindTypeByVersionGuid(guid, controllerTarget);
                        }
                    }
                }
            }

            Guid typeGuid = LibraryContent.GetTypeGuidByName(searchName, plcFamily, libNamespace);

            if (Guid.Empty != typeGuid)
            {
                return FindTypeByTypeGuid(typeGuid, controllerTarget, out Guid versionGuid);
            }
            return null;
        }

        /// <summary>
        /// find a magic CLASSIC code block (SFB/SFC library elements) in the library manager by Name,
        /// In the S7 language the source code of the old SFB/SFC is called like the library element
        /// 'SCALE'. For finding such an 'old' (or S5?) style element we need some special handling here.
        /// In this case we do the category differentiation...
        /// </summary>
        /// <param name="searchName">searchName name from SimaticLanguage code</param>
        /// <param name="controllerTarget">controllertarget core object</param>
        /// <returns></returns>
        public ICoreObject FindLibraryElementByS7CodeBlockName(string searchName, ICoreObject controllerTarget)
        {
            ICoreObject cObj = null;

            string typeClassifierFamily = LCSDefines.GetLibraryPLCFamily(controllerTarget);
            // Only the type is resolved here; the version is then chosen like any other type
            // lookup.
            Guid typeGuid = LibraryContent.GetTypeGuidByS7CodeBlockNameForTypes(searchName, typeClassifierFamily);
            if (Guid.Empty != typeGuid)
            {
                cObj = FindTypeByTypeGuid(typeGuid, controllerTarget, out Guid versionGuid);
            }

            return cObj;
        }

        /// <summary>
        /// Freeze the actual the version of the library element and all other dependent library elements, as well as the library version.
        /// In all dependant elements the freeze point will be set, so that they will not change if the library changes.
        /// All library elements and dependant elements are checked if they, or the active versions of them, can be used.
        ///     If not the freeze was not performed.
        /// If you HAVE to go to the startup tile after a call of this function, the view context will not synchronize correctly.
        /// Why: The ToolchainXmlView does not know that it has to sync the language selection.
        /// Maybe, somebody,sometimes wants to implement a Notification in for optical context similar to ProjectProfileChanged, to keep it in
        /// long term stable.
        /// </summary>
        /// <param name="controllerTarget">the controler target of the project</param>
        /// <param name="typeGuid">the guid of the type</param>
        /// <param name="versionGuid">the version guid (only used for Libraries</param>
        /// <param name="undertakeVersion">
        /// true  : to freeze 'commit' a version
        /// false : to freeze 'preview' a version
        /// </param>
        public void FreezeLibAndElementVersion(ICoreObject controllerTarget, Guid typeGuid, Guid versionGuid, bool undertakeVersion)
        {
            // Does nothing when the project may not store versions.
            if (!LibraryVersionService.VersionStorageIsAllowed(controllerTarget))
            {
                return;
            }

            // Get Library data
            string plcFamily = LCSDefines.GetLibraryPLCFamily(controllerTarget);
            LcsResourceManager.TypeInfoContainer typeInformationData;
            if (LibraryVersionService.TryGetTypeInfo(plcFamily, typeGuid, out typeInformationData))
            {
                // The library display version is stored only if none is stored yet, so an existing
                // library choice is kept.
                string strLibVersionGuid = LibraryVersionService.StoreLibDisplayVersionForLibGuidIfNothingIsStoredYet(controllerTarget, typeInformationData.LibGuid, undertakeVersion, true);

                // Commit stores the given version without checking dependencies and overwrites any
                // stored element version.
                if (undertakeVersion) // commit; freeze does not check other elements or libraries as in you can't 'commit' a version of a library element if it would violate some version-dependences.
                {
                    LibraryVersionService.StoreElementVersionGuidForTypeGuid(controllerTarget, typeGuid, versionGuid, false, undertakeVersion, true);
                }
                else // freeze
                {
                    // First Check if there is already a freeze make. If so don't overwrite it.
                    // Check First if there is already a setting for this guid. This check prevent overwrites of custom settings.
                    if (LibraryVersionService.GetStoredElementVersionGuidByTypeGuid(controllerTarget, typeGuid) == null)
                    {
                        // In OpennessMigrationMode store the element version automatically,
                        // when it is not conflicting with an already stored version.
                        if (OpnsStaticHelper.IsOpennessMigrationModeActive(m_WorkingContext) && !LibraryVersionService.IsVersionConflicting(typeGuid, versionGuid, controllerTarget))
                        {
                            LibraryVersionService.StoreElementVersionGuidForTypeGuid(controllerTarget, typeGuid, versionGuid, false, true, true);
                        }
                        else
                        {
                            // get correct type version art of selected Library version
                            if (strLibVersionGuid != null)
                            {
                                // For the internal library, a stored element version keeps the
                                // caller's version GUID; otherwise the version matching the stored
                                // library version replaces it when one exists.
                                if (s_libGuidInternalLibrary != typeInformationData.LibGuid ||
                                    LibraryVersionService.GetStoredLibraryElementVersionInternal(controllerTarget, typeGuid, null) == null)
                                {
                                    string visualizationElementVersionGuidByTypeGuid = LibraryVersionService.GetVisualizationElementVersionGuidByTypeGuid(controllerTarget, typeGuid, strLibVersionGuid);
                                    if (visualizationElementVersionGuidByTypeGuid != null)
                                    {
                                        versionGuid = new Guid(visualizationElementVersionGuidByTypeGuid);
                                    }

                                }
                            }

                            LibraryVersionService.StoreElementVersionGuidForTypeGuid(controllerTarget, typeGuid, versionGuid, false, undertakeVersion, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Search for a SFx for a certain version. The SFB (same for SFC) family of typeGUIDs is organized like
        /// a tree. The root is the versionGUID with the highest version-number. The versions below are the versions
        /// with lower version numbers. A conflicting versionGUID has a higher versionGUID number, than the one provided.
        /// Due to these dynamics it can happen, that the version, which was used in an old stored project,
        /// is changed. For a given TYPE GUID this function first provides the version, the user had frozen.
        /// If this version conflicts with the version-ranges of SF and FC definitions a new version is choosen,
        /// which does not conflict. If such a version can not be found, then the overall version of SFxs
        /// is switched to a newer one.
        /// It is possible that the switch-to-a-newer one creates a conflict again. This is not resolved.
        /// This function can be used for artificial lib and element version handling.
        /// </summary>
        /// <param name="typeGuid">the type guid of the SFx</param>
        /// <param name="controllerTarget">the target processor, queried for MDD features</param>
        /// <returns></returns>
        internal ICoreObject GetConflictFreeSfx(Guid typeGuid, ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }

            ICoreObject result = FindTypeByTypeGuid(typeGuid, controllerTarget, out Guid versionGuid);

            if (result != null)
            {
                string plcFamily = LCSDefines.GetLibraryPLCFamily(controllerTarget);
                // Only a conflicting version triggers the search; otherwise the frozen version is
                // returned.
                if (LibraryVersionService.IsVersionConflicting(typeGuid, versionGuid, controllerTarget))
                {
                    PEDictionary<Guid, string> typeGuidHt = LibraryVersionService.GetTypeInfo(typeGuid, plcFamily).VersionGuidDisplayVersionHt;

                    // Candidates are all other versions of the type, tried from the highest
                    // display version down until one does not conflict.
                    List<Guid> retVal = new List<Guid>(typeGuidHt.Keys);
                    retVal.Remove(versionGuid);
                    while (0 < retVal.Count)
                    {
                        Guid newGuid = Guid.Empty;

                        // Selection pass: keeps the candidate whose display version compares
                        // greatest.
                        foreach (Guid guid in retVal)
                        {
                            if (Guid.Empty == newGuid)
                            {
                                newGuid = guid;
                            }
                            else if (0 < LcsResourceManager.CompareDisplayVersions(typeGuidHt[guid], typeGuidHt[newGuid]))
                            {
                                newGuid = guid;
                            }
                        }

                        if (false == LibraryVersionService.IsVersionConflicting(typeGuid, newGuid, controllerTarget))
                        {
                            // GetLibObject can still return null when the controller check
                            // disables the candidate; the loop stops anyway.
                            result = GetLibObject(LCSDefines.GetLibraryPLCFamily(controllerTarget), typeGuid, newGuid, controllerTarget);
                            break;
                        }

                        // If every candidate conflicts, the original conflicting object is
                        // returned.
                        retVal.Remove(newGuid);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Search for a SFx for a certain version. The SFB (same for SFC) family of typeGUIDs is organized like
        /// a tree. The root is the versionGUID with the highest version-number. The versions below are the versions
        /// with lower version numbers. A conflicting versionGUID has a higher versionGUID number, than the one provided.
        /// Due to these dynamics it can happen, that the version, which was used in an old stored project,
        /// is changed. For a given blocktype and number this function first provides the version, the user had frozen.
        /// If this version conflicts with the version-ranges of SF and FC definitions a new version is choosen,
        /// which does not conflict. If such a version can not be found, then the overall version of SFxs
        /// is switched to a newer one.
        /// It is possible that the switch-to-a-newer one creates a conflict again. This is not resolved.
        /// </summary>
        /// <param name="blockType">the block-type of interest. makes no sense for OBs</param>
        /// <param name="number">the SFx number</param>
        /// <param name="controllerTarget">the target processor, queried for MDD features</param>
        /// <returns></returns>
        public ICoreObject FindLibraryElement(BlockClass blockType, int number, ICoreObject controllerTarget, bool conflictfreeOnes)
        {
            ICoreObject cObj = null;
            // The cast throws if no GUID is returned for this block type and number, so callers
            // must use valid combinations.
            Guid typeGuid = (Guid)LibraryContent.GetTypeGuidByBlockTypeAndNumber(blockType, number, controllerTarget);
            if (Guid.Empty != typeGuid)
            {
                if (conflictfreeOnes)
                {
                    if (blockType == BlockClass.SFB || blockType == BlockClass.SFC)
                    {
                        cObj = GetConflictFreeSfx(typeGuid, controllerTarget);
                    }
                    else
                    {
                        cObj = FindTypeByTypeGuid(typeGuid, controllerTarget, out Guid versionGuid);
                    }
                }
                else
                {
                    // The PLC does not matter for system functions and system functions blocks, so it will be found
                    cObj = FindTypeByTypeGuid(typeGuid, controllerTarget, out Guid versionGuid);
                }
            }

            return cObj;
        }

        public ICoreObject FindBlock(BlockClass blockType, int number, ICoreObject controllerTarget)
        {
            ICoreObject ret = null;

            // OBs come straight from the library by number, with classic controllers handled
            // apart.
            if (blockType == BlockClass.OB)
            {
                ITargetInfoContainer targetInfo = controllerTarget.GetTargetInfo();
                ret = LibraryContent.GetOBCoreObjectFromLib(number, targetInfo != null && targetInfo.IsClassicPLC);

            }
            else
            {
                Guid typeGuid = (Guid)LibraryContent.GetTypeGuidByBlockTypeAndNumber(blockType, number, controllerTarget);
                ret = FindTypeByTypeGuid(typeGuid, controllerTarget, out Guid versionGuid);
                if (ret != null)
                {
                    using (ICoreObjectCollection parts = ret.GetLinkedObjects(LibraryTypeData.VisibleParts, GetLinkedObjectsFlags.Stream))
                    {
                        if (parts.Count > 0)
                        {
                            // Replaces the library element with its first code-block part of the
                            // same block class, if any; otherwise the element itself is returned.
                            for (int i = 0; i < parts.Count; i++)
                            {
                                ICoreObject part = parts[i];
                                if (part.IsTypeOf(CodeBlockData.FullName))
                                {
                                    IGeneralBlockSourceData genData = part.GetAttributeSet<IGeneralBlockSourceData>();

                                    BlockClass partBlockType = genData.BlockType.ToBlockClass();

                                    if ((partBlockType == BlockClass.SFB) && (blockType == BlockClass.SFB))
                                    {
                                        ret = part;
                                        break;
                                    }
                                    if ((partBlockType == BlockClass.SFC) && (blockType == BlockClass.SFC))
                                    {
                                        ret = part;
                                        break;
                                    }
                                    if ((partBlockType == BlockClass.Sequence) && (blockType == BlockClass.Sequence))
                                    {
                                        ret = part;
                                        break;
                                    }
                                    if ((partBlockType == BlockClass.DB) && (blockType == BlockClass.DB))
                                    {
                                        ret = part;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Search for relevant part of the library object. Meaning the part which has a code section
        /// and the pin interface. Other parts are not taken into account. If more than relevant part are
        /// found the function will return null.
        /// The version guid of the part is ignored. That can lead to the problem that elements with the same
        /// element guid but different version guids will be recognised as same.
        /// </summary>
        /// <param name="coreObjColl">All possible candidate</param>
        /// <param name="libraryPlcFamily">The library PLC family which should be checked on.</param>
        private ICoreObject GetLatestElementPart(List<ICoreObject> coreObjColl, string libraryPlcFamily)
        {
            Guid typeObjectId = default;
            ICoreObject latestPart = null;
            int latestMainVersion = 0;
            int latestSecondaryVersion = 0;
            // Walks the list from the end and keeps the part with the highest display version. For
            // example, "V2.1" beats "V1.9" and "V2.0".
            for (int i = coreObjColl.Count; i > 0; i--)
            {
                ICoreObject cObj = coreObjColl[i-1];
                ICoreTypeObjectAttributes cObjTypeAttrs = cObj.GetAttributeSet<ICoreTypeObjectAttributes>();

                Guid TypeGuid = cObjTypeAttrs.TypeObjectId;
                Guid versionGuid = cObjTypeAttrs.VersionId;
                if (LibraryContent.TryGetTypeInfo(libraryPlcFamily, TypeGuid, out LcsResourceManager.TypeInfoContainer typeInfo))
                {
                    if (typeInfo.VersionGuidDisplayVersionHt.TryGetValue(versionGuid, out string displayVersion))
                    {
                        // Expects the display version as text, a 'V', then major.minor; other
                        // formats make the index or the parse fail.
                        string[] strVersionSplit = displayVersion.Split('V');
                        string[] strVersionSplitPoint = strVersionSplit[1].Split('.');

                        int currentLatestMainVer = int.Parse(strVersionSplitPoint[0]);
                        int currentLatestSecVer = int.Parse(strVersionSplitPoint[1]);

                        if (typeObjectId == Guid.Empty)
                        {
                            typeObjectId = cObjTypeAttrs.TypeObjectId;
                            latestMainVersion = currentLatestMainVer;
                            latestSecondaryVersion = currentLatestSecVer;
                            latestPart = cObj;
                        }
                        else
                        {
                            // Parts of more than one type make the set ambiguous, so null is
                            // returned.
                            if (typeObjectId != cObjTypeAttrs.TypeObjectId)
                            {
                                // If Type Guid has second object of different object type, then it is not a
                                // a valid element part.
                                return null;
                            }
                            if (currentLatestMainVer > latestMainVersion
                                || (currentLatestMainVer == latestMainVersion && currentLatestSecVer > latestSecondaryVersion))
                            {
                                latestMainVersion = currentLatestMainVer;
                                latestSecondaryVersion = currentLatestSecVer;
                                latestPart = cObj;
                            }
                        }
                    }

                }
            }
            return latestPart;
        }

        private List<ICoreObject> RetrieveLibraryElementParts(PlcLibraryPartInformation partInfo, string libraryPlcFamily, ICoreObject controllerTarget, Version projectVersion)
        {
            ICoreObject[] coreObjColl = LibraryContent.GetTypeCoreObjectCollFromLib(partInfo);

            List<ICoreObject> possibleValidParts = new List<ICoreObject>();

            int i = coreObjColl.Length;
            // Walks from the end. Parts are dropped when their type is discontinued, the
            // controller disables them, they are not in the common info table, or they need a
            // newer project version.
            while (--i >= 0)
            {
                ICoreObject cObj = coreObjColl[i];
                ICoreTypeObjectAttributes cObjTypeAttrs = cObj.GetAttributeSet<ICoreTypeObjectAttributes>();

                Guid typeGuid = cObjTypeAttrs.TypeObjectId;
                Guid versionGuid = cObjTypeAttrs.VersionId;

                // Check blacklist
                if (LcsResourceManager.DiscontinuedTypes.Contains(typeGuid))
                {
                    continue;
                }
                // Check if part is viable at all.
                if (LCSFilterResults.Disabled == CheckMddAttributes(libraryPlcFamily, typeGuid, versionGuid, controllerTarget))
                {
                    continue;
                }
                if (LibraryContent.VersionGuidCommonLibInfoInternalElementNodeHt.TryGetValue(versionGuid, out InternalElementNode typeInformationElement))
                {
                    if (LcsResourceManager.IsVersionOfFutureEs(typeInformationElement.NeededEsMajorVersion,
                                                     typeInformationElement.NeededEsMinorVersion,
                                                     typeInformationElement.NeededEsSpVersion,
                                                     projectVersion.Major,
                                                     projectVersion.Minor,
                                                     projectVersion.Build))
                    {
                        continue;
                    }
                    else
                    {
                        possibleValidParts.Add(cObj);
                    }
                }
            }

            return possibleValidParts;
        }

        /// <summary>
        /// Search for relevant part of the library object. Meaning the part which has a code section
        /// and the pin interface. Other parts are not taken into account. If more than one relevant
        /// part are found the function will return null.
        /// The version guid of the part is ignored. That can lead to the problem that elements with
        /// the same element guid but different version guids will be recognised as the same.
        /// </summary>
        /// <param name="pi">The part information of the library element</param>
        /// <param name="controllerTarget">The CPU for which the parts should be checked</param>
        /// <param name="projectVersion">The version of the project</param>
        internal ICoreObject FindLibraryElementPart(PlcLibraryPartInformation pi, ICoreObject controllerTarget, Version projectVersion)
        {
            string libraryPlcFamily = LCSDefines.GetLibraryPLCFamily(controllerTarget);
            var possibleValidParts = RetrieveLibraryElementParts(pi, libraryPlcFamily, controllerTarget, projectVersion);

            // A single viable part is returned. Several are resolved by the highest version, and
            // only when all four external identifiers are set; otherwise the result is null.
            return (possibleValidParts.Count == 1)
                ? possibleValidParts[0]
                : (pi.ExtFamily != null && pi.ExtName != null && pi.ExtProducer != null && pi.ExtVersion != null
                    ? GetLatestElementPart(possibleValidParts, libraryPlcFamily)
                    : null);
        }

        internal List<ICoreObject> FindAllLibraryElementParts(PlcLibraryPartInformation partInfo, string libraryPlcFamily, ICoreObject controllerTarget, Version projectVersion)
        {
            var possibleValidParts = RetrieveLibraryElementParts(partInfo, libraryPlcFamily, controllerTarget, projectVersion);

            // All viable parts are returned only if they share one type; otherwise, or when there
            // are none, an empty list is returned.
            return GetLatestElementPart(possibleValidParts, libraryPlcFamily) != null
                   ? possibleValidParts
                   : new List<ICoreObject>();
        }

        /// <inheritdoc />
        public ILibraryInfoElement GetLibraryInfoElement(Guid versionGuid)
        {
            // The S7 code block part map is optional, so null is passed when a version has no
            // entry in it.
            if (LibraryContent.VersionGuidCommonLibInfoInternalElementNodeHt.ContainsKey(versionGuid))
            {
                return new LibraryInfoElement(
                    LibraryContent.VersionGuidCommonLibInfoInternalElementNodeHt[versionGuid],
                    LibraryContent.VersionGuidCommonLibInfoS7CodeBlockNameHtInternalElementPartHt.ContainsKey(versionGuid)
                        ? LibraryContent.VersionGuidCommonLibInfoS7CodeBlockNameHtInternalElementPartHt[versionGuid] : null,
                    this);
            }
            return null;
        }


        /// <summary>
        /// Returns a dictionary with all known names for declared element types as the knowledge for earlier released plcOpenXMLs.
        /// The dictionary contains a hash dictionary for every plcGuid, which knows a library,
        /// which contains at least one element type, which is known by earlier released plcOpenXMLs.
        /// This hash dictionary contains a bundle of hashes with all declared names which can be used in every plc.
        /// It will inform about all names, which this library is knowledgable.
        /// This means all names which are known by earlier released plcOpenXMLs. (for instructions: like: "ADD", ...)
        /// The key of the CorporateNamedHashTable is the typeDescriptor of the instruction
        /// Aditional the names of the flavors are also computed.
        /// </summary>
        /// <returns>The CompanyNamedHashTable of all declared instructions and functions</returns>
        IDictionary<string, IDictionary<string, Guid>> ILibraryContentService.PlcClassicNameHtTypeGuidHt(LibraryElementNamespace libNamespace)
        {
            // Always answers for the classic namespace, whatever namespace is passed in.
            return LibraryContent.PlcClassicNameHtTypeGuidHt(LibraryElementNamespace.classic);
        }

        List<Guid> ILibraryContentService.RetrieveAllVersions(Guid typeGuid, ICoreObject controllerTarget)
        {
            string plcFamily = LCSDefines.GetLibraryPLCFamily(controllerTarget);
            // Returns null for a type unknown in this family; otherwise all version GUIDs,
            // unordered.
            LcsResourceManager.TypeInfoContainer typeInformationData = LibraryContent.GetTypeInfo(plcFamily, typeGuid);
            if (typeInformationData == null)
            {
                return null;
            }

            return typeInformationData.VersionGuidDisplayVersionHt.Keys.ToList<Guid>();
        }

        internal PlcInfoContainer GetPlcInfo(ICoreObject controllerTarget)
        {
            return LibraryContent.GetPlcInfo(controllerTarget);
        }

        #endregion internal methods

        #region accessors

        /// <summary>
        /// Resolved lazily from the working context's DLC manager on first use and kept until
        /// Detach clears it; LibraryContent depends on it, so every lookup below goes through this
        /// load.
        /// </summary>
        public LibraryVersionService LibraryVersionService => m_LibraryVersionService ?? (m_LibraryVersionService = m_WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.LibraryVersionService") as LibraryVersionService);
        /// <summary>
        /// Profiled library content; GetUnprofiledBasicTree and the dependency queries use the
        /// separate unprofiled manager instead.
        /// </summary>
        private LcsResourceManager LibraryContent => LibraryVersionService.LCSResourceManager;

        #endregion
    }
}
