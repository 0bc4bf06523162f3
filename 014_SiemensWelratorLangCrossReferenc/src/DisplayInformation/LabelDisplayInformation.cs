/*
 * Supplies cross-reference display data for a label inside a code block, wrapping a label
 * browsable. The constructor resolves the label once through the block's ident manager inside a
 * Register scope and keeps its name and the first location where it is defined.
 * GetLocationProvider later turns that location into NetId and UID arguments for opening the block
 * in the editor. GetState resolves the label again on every call, so it reflects deletions made
 * after construction. Address and comment are always empty, and the object type is a fixed
 * resource text.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Goto;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.Resources;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.XRefAsyncImpl.MetaObjects;
using Siemens.Welrator.PlcLanguages.XRefAsyncImpl.MetaObjects.CodeBlockXRef;
using System;
using System.Linq;
using StandardLocationNavigator = Siemens.Automation.Basics.Goto.StandardLocationNavigator;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
    class LabelDisplayInformation : IDisplayInformation
    {
        private readonly LabelXRefBrowsable m_LabelXRefBrowsable;
        private readonly ICoreObject m_CodeBlockDataCore;
        private readonly ICoreAttributes m_TargetCoreAttributes;
        private readonly string m_LabelName;
        private readonly IdentXRefLocation m_DefinitionLocation;

        public LabelDisplayInformation(LabelXRefBrowsable browsable)
        {
            m_LabelXRefBrowsable = browsable;
            m_CodeBlockDataCore = browsable.RootObject;
            // The device name comes from the object linked to the code block as Target and is
            // captured here once.
            ICoreObject targetCore = m_CodeBlockDataCore.GetLinkedObject("Target", GetLinkedObjectsFlags.All);
            m_TargetCoreAttributes = (ICoreAttributes)targetCore.GetAttributeSet(typeof(ICoreAttributes));

            var identManager = IdentManagerUtilities.GetIdentManagerFor(m_CodeBlockDataCore);

            // Ident lookups run inside the Register scope, which is disposed right after.
            using (identManager.Register())
            {
                var label = (ILabel)identManager.Get(browsable.RefId);
                // A label that cannot be found gives an empty name and no definition location.
                m_LabelName = label?.Name ?? "";
                m_DefinitionLocation = GetFirstLocationOfDefinition(label);
            }
        }

        /// <summary>
        /// Network id and unique id of a definition site, later passed as navigation arguments.
        /// </summary>
        private class IdentXRefLocation
        {
            public int NetId { get; set; }
            public int UId { get; set; }
        }

        public IBrowsable GetBrowsable()
        {
            return m_LabelXRefBrowsable;
        }

        public ImageResource GetIcon()
        {
            return m_LabelXRefBrowsable.GetIcon();
        }

        public string GetName()
        {
            return m_LabelName;
        }

        public string GetDeviceName()
        {
            return m_TargetCoreAttributes.Name;
        }

        public ILocationNavigator GetLocationProvider()
        {
            // Opens the code block with the edit command. Without a definition location the
            // arguments are null.
            return StandardLocationNavigator.Create(new StandardLocationNavigatorData
            {
                CommandId = "Application.EditObject",
                CommandObjects = new ICoreObject[] { m_CodeBlockDataCore },
                CommandArguments = BuildArguments(),
                ForwardNavigator = null,
                LocationText = GetName()
            });
        }

        public string GetAddress()
        {
            return String.Empty;
        }

        public MultiLanguageString GetObjectType()
        {
            return new MultiLanguageString(nameof(DisplayInformationResources.TypeNameLabel), typeof(DisplayInformationResources));
        }

        public MultilingualText GetComment()
        {
            return String.Empty;
        }

        public XRefObjectState GetState()
        {
            var identManager = IdentManagerUtilities.GetIdentManagerFor(m_CodeBlockDataCore);

            using (identManager.Register())
            {
                var label = (ILabel)identManager.Get(m_LabelXRefBrowsable.RefId);
                // A missing label, either of the to-be-deleted or to-be-removed flags, or a
                // deleted label each count as deleted.
                if (label == null || (label.IdentState & IdentStates.ToBeDeleted) > 0 || (label.IdentState & IdentStates.ToBeRemoved) > 0 || label.IsDeleted)
                    return XRefObjectState.Deleted;
            }

            return XRefObjectState.Active;
        }

        public bool CanBeDeleted()
        {
            return true;
        }

        /// <summary>
        /// Returns the first location whose access kind is Definition, or null when the label is
        /// null or has no such location.
        /// </summary>
        private static IdentXRefLocation GetFirstLocationOfDefinition(ILabel label)
        {
            if (label == null) return null;

            var firstOrDefault = label.Locations
                .Where(loc => loc.AccessKind == CrossRefAccessKind.Definition)
                .Select(loc => new IdentXRefLocation
                {
                    NetId = loc.NetId,
                    UId = loc.UId
                })
                .FirstOrDefault();

            return firstOrDefault;
        }

        /// <summary>
        /// Returns null when no definition was found; otherwise the keys NetId and UID carry the
        /// location.
        /// </summary>
        private NameObjectCollection BuildArguments()
        {
            if (m_DefinitionLocation == null) return null;

            var parameters = new NameObjectCollection();
            parameters.Add("NetId", m_DefinitionLocation.NetId);
            parameters.Add("UID", m_DefinitionLocation.UId);

            return parameters;
        }

    }
}
