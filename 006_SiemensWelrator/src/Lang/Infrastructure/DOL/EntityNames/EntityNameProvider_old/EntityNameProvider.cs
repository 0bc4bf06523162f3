/*
 * Builds display names for a block from the answers of a DAC name provider and forwards name
 * changes to outside listeners. Every caption method first asks the provider for the block
 * relevant to the short caption. It then derives the symbolic name from master copy or version
 * object names, falling back to the block's own name. GetNamePath joins library, PLC and unit
 * prefixes, the name, an optional version bracket and a scope suffix. NameChanged keeps its own
 * handler list: the first subscriber attaches one listener to up to four property adapters, and
 * removing the last detaches it and drops the adapters.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.General;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.Lang.Infrastructure.DOLInternal.EntityNames;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Symbols.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.EntityNameProvider_old
{
    internal class EntityNameProvider : IEntityNameProvider
    {
        private readonly IDACEntityNameProvider m_DacEntityNameProvider;
        private readonly IIECPLObject m_Block;
        /// <summary>
        /// The four adapters are kept so that the detach step removes EventListener from the same
        /// instances it was added to, rather than asking the provider again.
        /// </summary>
        private IPropertyAdapter m_VersionPropertyAdapter;
        private IPropertyAdapter m_NamePropertyAdapter;
        private IPropertyAdapter m_PlcNamePropertyAdapter;
        private IPropertyAdapter m_UnitNamePropertyAdapter;
        /// <summary>
        /// Outside NameChanged handlers; its count switching between zero and one is what attaches
        /// or detaches the adapter listeners.
        /// </summary>
        private readonly IList<EventHandler<PropertyAdapterUpdateEventArgs>> m_NameChangedEventRegistrations = new List<EventHandler<PropertyAdapterUpdateEventArgs>>();

        internal EntityNameProvider(IIECPLObject block, IDACEntityNameProvider dacEntityNameProvider)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }
            if (dacEntityNameProvider == null)
            {
                throw new ArgumentNullException("dacEntityNameProvider");
            }

            m_DacEntityNameProvider = dacEntityNameProvider;
            m_Block = block;
        }

        #region Implementation of IEntityNameProvider

        /// <summary>
        /// Custom accessors store handlers in the list instead of a delegate field, so adapters are
        /// only fetched and watched while someone is subscribed.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> NameChanged
        {
            add { SubscribeBlockChanges(value); }
            remove { UnsubscribeBlockChanges(value); }
        }

        private void SubscribeBlockChanges(EventHandler<PropertyAdapterUpdateEventArgs> eventHandler)
        {
            // Only the first subscriber fetches the adapters, and any adapter the provider returns
            // as null is simply not watched. A handler added twice sits twice in the list and is
            // invoked twice per change.
            if (m_NameChangedEventRegistrations.Count == 0)
            {
                m_VersionPropertyAdapter = m_DacEntityNameProvider.GetPropertyAdapterForVersionProperty();
                if (m_VersionPropertyAdapter != null)
                {
                    m_VersionPropertyAdapter.PropertyChanged += EventListener;
                }

                m_NamePropertyAdapter = m_DacEntityNameProvider.GetProperyAdapterForBlockNameProperty();
                if (m_NamePropertyAdapter != null)
                {
                    m_NamePropertyAdapter.PropertyChanged += EventListener;
                }

                m_PlcNamePropertyAdapter = m_DacEntityNameProvider.GetPropertyAdapterForPLCName();
                if (m_PlcNamePropertyAdapter != null)
                {
                    m_PlcNamePropertyAdapter.PropertyChanged += EventListener;
                }

                m_UnitNamePropertyAdapter = m_DacEntityNameProvider.GetPropertyAdapterForUnitName();
                if (m_UnitNamePropertyAdapter != null)
                {
                    m_UnitNamePropertyAdapter.PropertyChanged += EventListener;
                }
            }

            m_NameChangedEventRegistrations.Add(eventHandler);
        }

        private void UnsubscribeBlockChanges(EventHandler<PropertyAdapterUpdateEventArgs> eventHandler)
        {
            // List.Remove takes out one occurrence, so a handler added twice needs two removals.
            if (m_NameChangedEventRegistrations.Contains(eventHandler))
            {
                m_NameChangedEventRegistrations.Remove(eventHandler);
            }

            // Also reached when removing from an already empty list; the adapters are null then,
            // so the null checks make this a no-op.
            if (m_NameChangedEventRegistrations.Count == 0)
            {
                if (m_VersionPropertyAdapter != null)
                {
                    m_VersionPropertyAdapter.PropertyChanged -= EventListener;
                }

                if (m_NamePropertyAdapter != null)
                {
                    m_NamePropertyAdapter.PropertyChanged -= EventListener;
                }

                if (m_PlcNamePropertyAdapter != null)
                {
                    m_PlcNamePropertyAdapter.PropertyChanged -= EventListener;
                }

                if (m_UnitNamePropertyAdapter != null)
                {
                    m_UnitNamePropertyAdapter.PropertyChanged -= EventListener;
                }

                // Cleared so that the next first subscriber fetches fresh adapters from the
                // provider.
                m_VersionPropertyAdapter = null;
                m_NamePropertyAdapter = null;
                m_PlcNamePropertyAdapter = null;
                m_UnitNamePropertyAdapter = null;
            }
        }

        public MultiLanguageString GetName()
        {
            return GetShortCaption();
        }

        /// <summary>
        /// Null when there is no library root; a project library yields a resource string, and any
        /// other library yields the global root name from the provider.
        /// </summary>
        private MultiLanguageString GetNameOfLibraryRootObject()
        {
            if (m_DacEntityNameProvider.HasLibraryRoot())
            {
                if (m_DacEntityNameProvider.IsInProjectLib())
                {
                    return new MultiLanguageString("CompareProjectLibPrefix", typeof (GeneralResources));
                }
                //librarys created by AVR are always global as of today, so: global assumed
                return (MultiLanguageString) m_DacEntityNameProvider.GetNameOfGlobalLibraryRoot();
            }
            return null;
        }

        private void EventListener(object sender, PropertyAdapterUpdateEventArgs e)
        {
            //Notify project based openfilecontainer and overview view that name was changed
            if (m_NameChangedEventRegistrations != null && m_NameChangedEventRegistrations.Count > 0)
            {
                // Iterates over a copy, so a handler that subscribes or unsubscribes while being
                // called changes the field list and not the one being enumerated, which would
                // otherwise throw.
                foreach (var eventRegistrations in new List<EventHandler<PropertyAdapterUpdateEventArgs>>(m_NameChangedEventRegistrations))
                {
                    if (eventRegistrations != null)
                    {
                        eventRegistrations.Invoke(sender, e);
                    }
                }
            }
        }

        /// <summary>
        /// OB and GS blocks show only their symbolic name; any other block adds its type and
        /// number, e.g. symbolic name Motor, a type printing as FB and number 12 give "Motor
        /// (FB12)".
        /// </summary>
        private MultiLanguageString GetShortCaption()
        {
            var relevantBlock = GetShortCaptionRelevantBlock();
            var symbolicName = GetSymbolicName(relevantBlock);
            var blockClass = relevantBlock.Blocktype;
            if (blockClass == BlockClass.OB || blockClass == BlockClass.GS)
            {
                return string.Format("{0}", symbolicName);
            }

            return string.Format("{0} ({1}{2})", symbolicName, relevantBlock.Blocktype, relevantBlock.Number);
        }

        public MultiLanguageString GetNamePath()
        {
            // Built in five steps: prefix by scope, unit prefix, name, optional version bracket,
            // scope suffix. For example, in library scope with root Lib, PLC PLC_1, unit U1, name
            // Motor and version 1.0 the result is "Lib > PLC_1 > U1 > Motor [1.0]" plus the type
            // suffix.
            bool isLibraryScope = m_DacEntityNameProvider.IsLibraryScope();
            var relevantBlock = GetShortCaptionRelevantBlock();
            MultiLanguageString name = relevantBlock.Name;
            // Starts empty so the += steps below can still append prefixes when the root part is
            // skipped.
            MultiLanguageString libraryRootName = string.Empty;
            string verionString = string.Empty;

            if (isLibraryScope) //is Library
            {
                string symbolicName;

                // Only the version object branch sets the version, so a master copy gets no
                // version bracket.
                if (m_DacEntityNameProvider.IsMasterCopyInLib())
                {
                    symbolicName = m_DacEntityNameProvider.GetNameOfMasterCopyDataIfExists();
                    
                }
                else
                {
                    symbolicName = m_DacEntityNameProvider.GetNameOfVersionObject();
                    verionString = m_DacEntityNameProvider.GetVersion();
                }
                

                if (!string.IsNullOrWhiteSpace(symbolicName))
                {
                    name = symbolicName;
                }

                if (m_DacEntityNameProvider.HasLibraryRoot())
                {
                    libraryRootName = GetNameOfLibraryRootObject();
                    libraryRootName += " > ";
                }

                // The PLC master copy name is preferred; the block's own PLC name is the fallback
                // when it is null or empty.
                if (m_DacEntityNameProvider.HasDeviceData())
                {
                    string PlcMasterCopyName = m_DacEntityNameProvider.GetNameOfPlcMasterCopy();
                    if (string.IsNullOrEmpty(PlcMasterCopyName))
                    {
                    libraryRootName += m_Block.PLC.Name + " > ";
                        }
                    else
                    {
                    libraryRootName += PlcMasterCopyName + " > ";
                }
                }

            }
            else if(m_DacEntityNameProvider.IsOfflineProject() || m_DacEntityNameProvider.IsReferenceProject())
            {
                // Offline and reference projects get only the PLC prefix and take the version from
                // the block's library type display version; any other non-library scope gets
                // neither.
                libraryRootName = m_Block.PLC.Name + " > ";
                verionString = m_Block.LibraryTypeDisplayVersion;
            }

            var path = libraryRootName + GetProgrammingUnitPrefix() + name;

            if (!string.IsNullOrEmpty(verionString))
            {
                // A type in work gets the extension inside the bracket, e.g. " [1.0 " followed by
                // the extension and then "]".
                if (m_DacEntityNameProvider.IsTypeAndTypeIsInWork())
                {
                    MultiLanguageString inTestString = new MultiLanguageString("InTestNameExtension", "Siemens.Welrator.Lang.BlockLogic.dll", "Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes.LibraryTypeHelper");
                    path = path + new MultiLanguageString(" [{0} ", new[] { verionString }) + inTestString + new MultiLanguageString("]");
                }
                else
                {
                    path = path + new MultiLanguageString(" [{0}]", new[] { verionString });
                }
            }

            // Online is checked first, so its suffix wins even in library scope; among library
            // objects, versioned blocks get the type suffix and the rest get the master copy
            // suffix.
            if (m_DacEntityNameProvider.IsOnlineProject())
            {
                path = path + new MultiLanguageString("CompareOnlineTitleSuffix", typeof(GeneralResources));
            }
            else if (isLibraryScope)
            {
                if(m_DacEntityNameProvider.IsVersionedBlockInLib())
                {
                    path = path + new MultiLanguageString("CompareTypeSuffix", typeof(GeneralResources));
                }
                else
                {
                    path = path + new MultiLanguageString("CompareMasterCopySuffix", typeof(GeneralResources));
                }
                
            }
            else
            {
                path = path + new MultiLanguageString("CompareOfflineTitleSuffix", typeof(GeneralResources));
            }
            return path;
        }

        public MultiLanguageString GetAbsoluteName()
        {
            // Uses the relevant block, not m_Block, the same block the caption methods use.
            var relevantBlock = GetShortCaptionRelevantBlock();

            var absoluteName = IecplUtilities.GetAbsoluteName(relevantBlock);
            return absoluteName;
        }

        private IIECPLObject GetShortCaptionRelevantBlock()
        {
            // The provider picks the block from m_Block's type; every public name method here goes
            // through this call.
            return m_DacEntityNameProvider.GetShortCaptionRelevantBlock(m_Block.Blocktype);
        }

        public MultiLanguageString GetSymbolicName()
        {
            var relevantBlock = GetShortCaptionRelevantBlock();
            return GetSymbolicName(relevantBlock);
        }

        //Why we have this method at all: TIA has paged title bars, that need the short caption of the parent not the caption of the block
        private MultiLanguageString GetSymbolicName(IIECPLObject relevantBlock)
        {
            // Same precedence as in GetNamePath but without the library scope check: a master copy
            // name or version object name that is not blank or whitespace replaces the block name.
            string name = relevantBlock.Name;
            string value = null;

            //This might replace the original value
            if (m_DacEntityNameProvider.IsMasterCopyInLib())
            {
                //If master copy return name of master copy. Master copies do not know about the existing versions.
                // (They get updated after opening of the opened file container.)                
                value = m_DacEntityNameProvider.GetNameOfMasterCopyDataIfExists();
            }
            else
            {
                value = m_DacEntityNameProvider.GetNameOfVersionObject();
            }

            if (!string.IsNullOrWhiteSpace(value))
            {
                name = value;
            }

            return name;
        }


        private MultiLanguageString GetProgrammingUnitPrefix()
        {
            // The unit master copy name wins; otherwise the block's unit name is used, where a
            // missing code element or unit leaves null. A unit named U1 yields "U1 > ", and no
            // name yields an empty prefix.
            var name = string.Empty;
            var value = m_DacEntityNameProvider.GetNameOfUnitMasterCopy();
            if (string.IsNullOrEmpty(value))
            {
            value = m_Block.UnitCodeElement?.Unit?.Name;
            }

            if (!string.IsNullOrEmpty(value))
            {
                name = value + " > ";
            }

            return name;
        }

        #endregion
    }
}
