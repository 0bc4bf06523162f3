using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.XRefContainer.ChangeContainer
{
    /// <summary>
    /// Pending location changes for one ident. Both lists are keyed by UId only, so each UId can
    /// appear once per list even across different nets.
    /// </summary>
    internal class XRefChangeContainer
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="XRefChangeContainer"/> class.
        /// </summary>
        /// <param name="identRefId">The ident Ref ID.</param>
        /// <param name="identInfo">The interface for ident xref information</param>
        /// <exception cref="ArgumentNullException">identInfo is null.</exception>
        public XRefChangeContainer(int identRefId, IIdentInfo identInfo)
        {
            if(null == identInfo)
            {
                throw new ArgumentNullException("identInfo");
            }
            m_IdentRefId = identRefId;
            IdentInfo = identInfo;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XRefChangeContainer"/> class.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <param name="identInfo">The interface for ident xref information</param>
        /// <exception cref="ArgumentNullException">ident is null or identInfo is null.</exception>
        public XRefChangeContainer(IIdent ident, IIdentInfo identInfo)
            : this(ident == null ? 0 : ident.RefId, identInfo)
        {
            if(null == ident)
            {
                throw new ArgumentNullException("ident");
            }

            m_Ident = ident;
        }

        #endregion

        #region Private Members

        private int m_IdentRefId = 0;
        private IIdent m_Ident;
        private IIdentManager m_IdentManager;
        private Dictionary<int, InformationToAddXRefLocation> m_AddList = new Dictionary<int, InformationToAddXRefLocation>();
        private Dictionary<int, CrossRefLocation> m_DeleteList = new Dictionary<int, CrossRefLocation>();

        #endregion

        private IIdentInfo IdentInfo { get; set; }

        /// <summary>
        /// Gets the ident of this container.
        /// </summary>
        public IIdent Ident
        {
            get { return m_Ident; }
        }

        /// <summary>
        /// Gets the reference id of this container.
        /// </summary>
        public int RefId
        {
            get { return m_IdentRefId; }
        }

        #region Apply methods

        #region helper methods

        /// <summary>
        /// Applies the ident xref locations of container.AddList for persistent (permanent) IIdents.
        /// </summary>
        /// <exception cref="NotImplementedException">Temporary IIdents are not handled.</exception>
        private void ApplyAddListForPersistentIdents()
        {
            // For each location: it is added if the ident has none with the same NetId and UId,
            // updated if one exists but differs, and left alone if equal.
            foreach (InformationToAddXRefLocation informationToAddIIdentXRefLocation in m_AddList.Values)
            {
                if (m_Ident != null)
                {
                    //ident.RefId is >0 persistent ident (Ident.RefId = id in IAssostab)
                    if (m_Ident.RefId > 0)
                    {
                        CrossRefLocation newLocation = informationToAddIIdentXRefLocation.IIdentXRefLocationToAdd;
                        CrossRefLocation oldLocation;

                        if (!IdentInfo.TryGetXRefLocationFromIdent(m_Ident, newLocation.NetId, newLocation.UId, out oldLocation))
                        {
                            m_Ident.AddLocation(newLocation);
                        }
                        else if (!newLocation.Equals(oldLocation))
                        {
                            // It's possible that two ident XRef locations have the same NetId and same UId, but different
                            // addresses. Example: "L T M 24" -> P#M24.0 [ident x]  and "T M 24; P#M24.0" -> M24.0 [ident y]
                            m_Ident.UpdateLocation(newLocation);
                        }

                        //If this Ident is an Instruction -> Set TemplateValues
                        var instruction = m_Ident as IInstruction;
                        // Template values are applied only to instructions, and only when values
                        // were given. A UId-mapping decorator is unwrapped so the values reach the
                        // inner instruction's usage.
                        if((instruction != null) && (informationToAddIIdentXRefLocation.TemplateValues != null))
                        {
                            if (instruction is Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator.InstructionDecorator.InstructionDecoratorUIdMapper decorator)
                            {
                                instruction = decorator.DecoratedInstruction;
                            }
                            instruction.GetInstructionUsageForLocation(newLocation.NetId, newLocation.UId)
                                       .TemplateValueHandler.SetTemplateValues(informationToAddIIdentXRefLocation.TemplateValues);
                        }
                    }
                    else if (m_Ident.RefId < 0)
                    {
                        throw new NotImplementedException("This method can not deal with temporary ident.");
                    }
                }
            }
        }

        /// <summary>
        /// Applies the ident xref locations of container.AddList for temporary IIdents by converting them in persistent ones. 
        /// The first XRef location to add is used to create this persistent ident. All other XRef locations will be added 
        /// to this newly created ident in AddList.
        /// When the temporary ident contained template values it now can be used only by the first template values, further appication of this 
        /// ident is forbidden.
        /// </summary>
        /// <exception cref="NetException">converting the temporary ident to a persistent one did not work.</exception>
        private void ApplyAddListForTemporaryIdentConvertedToPersistentIdents()
        {
            // If there is nothing to add, no conversion happens, and the temporary ident keeps its
            // references.
            if (m_AddList.Count < 1)
            {
                return;
            }

            // Take the first entry to create the persistent IIdent. For each container there
            // should only be one XRef Location to add if the ident is currently temporary.
            InformationToAddXRefLocation informationToAddIIdentXRefLocation = m_AddList.Values.ToArray()[0];

            IIdent persistentIdent = null;
            // first create a local variable for the temporary ident
            IIdent tempIdent = m_Ident;

            var identXRefLocationCreator = IdentXRefLocationCreator.CreateIdentXRefLocationCreator(tempIdent);
            
            // A label needs a fresh name, because a temporary label carries none over. It uses the
            // manager set in GetIdentsFromRefId.
            if (identXRefLocationCreator is IdentXRefLocationCreatorILabelIdent)
            {
                CreateLabelNameForTempLabel labelNameGenerator = new CreateLabelNameForTempLabel(m_IdentManager);
                ((IdentXRefLocationCreatorILabelIdent)identXRefLocationCreator).Name = labelNameGenerator.GetNextLabelName();
            }

            // The number of add entries is passed as the count of references to remove. Any
            // references left after that are removed anyway.
            persistentIdent = identXRefLocationCreator.ConvertReferencesWithIdents(m_IdentManager, tempIdent, informationToAddIIdentXRefLocation.IIdentXRefLocationToAdd, m_AddList.Count);

            // A failed conversion throws here. Any entries after the first are then not added.
            if (null == persistentIdent || persistentIdent.RefId < 0)
            {
                throw new NetException("Converting the temporary ident to a persistent one did not work.");
            }

            // let the caller know which ident now was used
            informationToAddIIdentXRefLocation.CallbackForReplacedTempIdents?.Invoke(m_Ident, persistentIdent);

            // The temporary ident should only be attached to one location .... right?!
            // keep it at least for the case we are wrong...
            for (int i = 1; i < m_AddList.Count; ++i)
            {
                // The remaining entries are added to the new ident in enumeration order. Each
                // one's own callback is invoked as well.
                InformationToAddXRefLocation info = m_AddList.Values.ToArray()[i];
                if (persistentIdent != null)
                {
                    persistentIdent.AddLocation(info.IIdentXRefLocationToAdd);

                    // let the caller know which ident now was used
                    info.CallbackForReplacedTempIdents?.Invoke(m_Ident, persistentIdent);
                }
            }
        }
        #endregion

        /// <summary>
        /// Remembers a location to delete.
        /// </summary>
        /// <param name="xRefLocation">The x ref location.</param>
        /// <exception cref="NetException">The Uid already exists in m_DeleteList.</exception>
        public void RememberLocationToDelete(CrossRefLocation xRefLocation)
        {
            // A second delete for the same UId throws, even if the NetId differs.
            if(m_DeleteList.ContainsKey(xRefLocation.UId))
            {
                throw new NetException("We can't delete two location's for the same UId!");
            }

            m_DeleteList.Add(xRefLocation.UId, xRefLocation);
        }

        /// <summary>
        /// Remembers a location to add.
        /// </summary>
        /// <param name="xRefLocation">The x ref location.</param>
        /// <param name="callbackForReplacedTempIdents">A delegate which will be executed with a certain persistent Ident 
        /// if the temporary Ident will be replaced by a persistent one</param>
        /// <param name="templateValues">The template values.</param>
        /// <exception cref="NetException">The Uid already exists in m_AddList.</exception>
        public void RememberLocationToAdd(CrossRefLocation xRefLocation, CallbackForReplacedTempIdents callbackForReplacedTempIdents, IList<TemplateValue> templateValues)
        {
            // A second add for the same UId throws, even if the NetId differs.
            if(m_AddList.ContainsKey(xRefLocation.UId))
            {
                throw new NetException("We can't add two location for the same UId!");
            }
            m_AddList.Add(xRefLocation.UId, new InformationToAddXRefLocation(xRefLocation, callbackForReplacedTempIdents, templateValues));
        }

        /// <summary>
        /// Gets the idents.
        /// </summary>
        /// <param name="identManager">The ident manager.</param>
        /// <exception cref="ArgumentNullException">identManager is null.</exception>
        /// <exception cref="NetException">m_IdentRefId is invalid.</exception>
        public void GetIdentsFromRefId(IIdentManager identManager)
        {
            if (null == identManager) { throw new ArgumentNullException("identManager"); }

            // The manager is stored even when no lookup is needed, because the temporary
            // conversion in ApplyAddList relies on it.
            m_IdentManager = identManager;

            // Containers built from an IIdent already hold it. Only the RefId constructor needs a
            // lookup. RefId 0 or a negative RefId cannot be resolved and throws.
            if (null == m_Ident)
            {
                if (0 < m_IdentRefId)
                {
                    IIdent ident = identManager.Get(m_IdentRefId);
                    if (null == ident)
                    {
                        throw new NetException("The ident does not exist!");
                    }
                    m_Ident = ident;
                }
                else if (0 > m_IdentRefId)
                {
                    throw new NetException("The temporary idents should already be processed by the language convert algorithm.");
                }
                else //m_IdentRefId == 0
                {
                    throw new NetException("We can't apply XRefLocation changes to idents with RefId 0.");
                }
            }
        }

        /// <summary>
        /// Applies the delete list.
        /// </summary>
        public void ApplyDeleteList()
        {
            if(m_DeleteList != null && m_DeleteList.Count > 0)
            {
                foreach(CrossRefLocation location in m_DeleteList.Values)
                {
                    // A persistent ident loses the exact NetId/UId location. A temporary one loses
                    // one reference per entry, whatever the location. An ident with RefId 0 is
                    // left unchanged.
                    if(m_Ident != null)
                    {
                        if(m_Ident.RefId > 0)
                        {
                            m_Ident.DeleteLocation(location.NetId, location.UId);
                        }
                        else if(m_Ident.RefId < 0)
                        {
                            m_Ident.DeleteReference();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the add list.
        /// </summary>
        public void ApplyAddList()
        {
            if(m_AddList != null && m_AddList.Count > 0)
            {
                if(m_Ident != null)
                {
                    // If the ident is persistent, its locations are added. If it is temporary, it
                    // is first converted to a persistent ident. RefId 0 or a missing ident adds
                    // nothing.
                    if(m_Ident.RefId > 0)
                    {
                        ApplyAddListForPersistentIdents();
                    }
                    else if(m_Ident.RefId < 0)
                    {
                        ApplyAddListForTemporaryIdentConvertedToPersistentIdents();
                    }
                }
            }
        }
        #endregion
    }
}
