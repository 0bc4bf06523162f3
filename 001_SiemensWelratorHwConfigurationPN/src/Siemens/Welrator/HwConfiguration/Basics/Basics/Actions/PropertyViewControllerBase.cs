using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.EditorSupport.HwcnPropertyView;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// Controls the property view of one configuration object: builds the XML of its dialog, creates the property
    /// adapters of its pages and hears of the dialog's life. Derived controllers fill the pages they show.
    /// </summary>
    public abstract class PropertyViewControllerBase
    {
        protected PropertyViewControllerBase(IConfigBase configObject)
            : this(configObject, string.Empty, string.Empty, null)
        {
        }

        protected PropertyViewControllerBase(IConfigBase configObject, string controlPrefix, string dialogId)
            : this(configObject, controlPrefix, dialogId, null)
        {
        }

        protected PropertyViewControllerBase(IConfigBase configObject, string controlPrefix, string dialogId, IList<string> treeAnchors)
        {
            ConfigObject = configObject;
            ControlPrefix = controlPrefix ?? string.Empty;
            DialogId = dialogId;
            TreeAnchors = treeAnchors ?? new List<string>();
        }

        protected PropertyViewControllerBase(IConfigBase configObject, string coreId, IList<string> treeAnchors)
            : this(configObject, string.Empty, coreId, treeAnchors)
        {
        }

        /// <summary>The object whose properties are shown.</summary>
        public IConfigBase ConfigObject { get; }

        /// <summary>Put before the ids of the dialog's controls, to keep them apart from other controllers'.</summary>
        protected string ControlPrefix { get; }

        protected string DialogId { get; set; }

        /// <summary>The tree nodes the controller's pages hang under.</summary>
        protected IList<string> TreeAnchors { get; set; }

        /// <summary>The view that shows the dialog; set while it is open.</summary>
        public IPropertyViewControlWrapper PvcWrapper { get; set; }

        /// <summary>The working context the page's view runs in: that of the object's configuration (null without one).</summary>
        protected Siemens.Automation.Basics.IWorkingContext ViewWorkingContext => ConfigObject?.HwcnBasicsFacade?.WorkingContext;

        /// <summary>A property adapter that reads and writes through the handlers, named by the control's id: the unit text
        /// shown beside the value, the check of a value before it is written (second level), whether the value is valid,
        /// and the check of the typed text (first level).</summary>
        protected PropertyAdapterBase CreateThinPropertyAdapter(string propertyName, Type propertyType, GetPropertyCallback getCallback = null,
            SetPropertyCallback setCallback = null, Func<MultiLanguageString> typeConvertDescriptionProvider = null)
        {
            return CreateThinPropertyAdapter(propertyName, propertyType, getCallback, setCallback, typeConvertDescriptionProvider, null);
        }

        protected PropertyAdapterBase CreateThinPropertyAdapter(string propertyName, Type propertyType, GetPropertyCallback getCallback,
            SetPropertyCallback setCallback, Func<MultiLanguageString> typeConvertDescriptionProvider,
            ValidateValueCallback secondLevelValidation, IsValidCallback isValid = null, IPropertyValidateInput firstLevelValidation = null)
        {
            var adapter = new ThinPropertyAdapter(this, ConfigObject?.CoreObject)
            {
                PropertyName = ControlPrefix + propertyName,
                PropertyType = propertyType,
                GetHandler = getCallback,
                SetHandler = setCallback,
                UnitTextValueProvider = typeConvertDescriptionProvider,
                PropertyValidationValidateValue = secondLevelValidation,
                PropertyValidationIsValid = isValid,
                FirstLevelValidationService = firstLevelValidation
            };
            m_PropertyAdapters[adapter.PropertyName] = adapter;
            return adapter;
        }

        private readonly Dictionary<string, PropertyAdapterBase> m_PropertyAdapters = new Dictionary<string, PropertyAdapterBase>(StringComparer.Ordinal);

        private readonly List<KeyValuePair<string, ConfigObjectEventHandler>> m_AttributeRegistrations = new List<KeyValuePair<string, ConfigObjectEventHandler>>();

        /// <summary>The property adapter the controller made (or was given) for the control of the id (with or without the
        /// prefix), or null.</summary>
        public PropertyAdapterBase this[string controlId]
        {
            get
            {
                return controlId != null && (m_PropertyAdapters.TryGetValue(controlId, out PropertyAdapterBase adapter) || m_PropertyAdapters.TryGetValue(ControlPrefix + controlId, out adapter)) ? adapter : null;
            }
            set
            {
                if (value == null)
                {
                    m_PropertyAdapters.Remove(controlId);
                    m_PropertyAdapters.Remove(ControlPrefix + controlId);
                }
                else
                {
                    m_PropertyAdapters[m_PropertyAdapters.ContainsKey(controlId) ? controlId : ControlPrefix + controlId] = value;
                }
            }
        }

        /// <summary>While false, the controller lets changes of its object pass (e.g. while it writes one itself).</summary>
        public bool HandleObjectChangedEvent { get; set; } = true;

        /// <summary>While false, the controller lets link changes of its object pass.</summary>
        public bool HandleLinkChangedEvent { get; set; } = true;

        /// <summary>Opens the controller for the edit: it makes the adapters of the edit's property container.</summary>
        public void Initialize(IEditActionData editActionData)
        {
            if (editActionData == null)
            {
                throw new ArgumentNullException(nameof(editActionData));
            }
            if (editActionData.PropertyContainer is ConfigPropertyContainer propertyContainer)
            {
                CreatePropertyAdapters(propertyContainer);
            }
            OnDialogInitialized();
        }

        /// <summary>The adapter is refreshed whenever the attribute of the object changes (unless the controller lets changes pass).</summary>
        protected void RegisterForAttributeChange(string attributeName, IPropertyAdapter propertyAdapter)
        {
            IConfigObjectEvents events = ConfigObject?.Events;
            if (events == null || propertyAdapter == null)
            {
                return;
            }
            ConfigObjectEventHandler handler = (sender, e) =>
            {
                if (HandleObjectChangedEvent)
                {
                    (propertyAdapter as PropertyAdapterBase)?.Refresh();
                }
            };
            events.RegisterAttributeChanged(attributeName, handler);
            m_AttributeRegistrations.Add(new KeyValuePair<string, ConfigObjectEventHandler>(attributeName, handler));
        }

        /// <summary>Refreshes the adapter of the control (with or without the prefix); nothing when there is none.</summary>
        protected void RefreshControl(string controlId)
        {
            this[controlId]?.Refresh();
        }

        /// <summary>Has the view show the dialog anew (a handler of the object's attribute changes).</summary>
        protected void UpdatePropertyView(object sender, ConfigObjectEventArgs e)
        {
            PvcWrapper?.UpdatePropertyView();
        }

        /// <summary>The section of the page shown now (empty before one is shown).</summary>
        protected string CurrentSection { get; private set; } = string.Empty;

        /// <summary>The view shows another section of the page.</summary>
        public void ChangeSection(string newSection)
        {
            string oldSection = CurrentSection;
            CurrentSection = newSection ?? string.Empty;
            OnSectionChanged(oldSection, CurrentSection);
        }

        /// <summary>The content of a page of the tree, through the page's adapters: those of its id and client section.</summary>
        protected void OnRequestPropertyPageContentViaAbstraction(IAcfTreeEntry requestingTreeEntry, IConfigPropertyContainer propertyContainer)
        {
            if (requestingTreeEntry == null)
            {
                throw new ArgumentNullException(nameof(requestingTreeEntry));
            }
            CreatePropertyAdaptersForPage(propertyContainer, requestingTreeEntry.Id, requestingTreeEntry.ClientId);
        }

        /// <summary>The dialog (Dialog element) of the template: the node itself or the first below it; null where there is none.</summary>
        protected XmlNode GetXmlDialogNode(XmlNode documentRoot)
        {
            if (documentRoot == null)
            {
                return null;
            }
            return documentRoot.Name == "Dialog" ? documentRoot : documentRoot.SelectSingleNode(".//Dialog");
        }

        /// <summary>The control of the id (with or without the prefix) in the template; null where there is none.</summary>
        protected XmlNode GetXmlControlNode(XmlNode targetNode, string controlId)
        {
            if (targetNode == null || string.IsNullOrEmpty(controlId))
            {
                return null;
            }
            return targetNode.SelectSingleNode(".//*[@Id='" + controlId + "']")
                ?? targetNode.SelectSingleNode(".//*[@Id='" + ControlPrefix + controlId + "']");
        }

        /// <summary>The section of the name (with or without the prefix) in the template; null where there is none.</summary>
        protected XmlNode GetXmlSectionNode(XmlNode targetNode, string sectionName)
        {
            if (targetNode == null || string.IsNullOrEmpty(sectionName))
            {
                return null;
            }
            return targetNode.SelectSingleNode(".//Section[@name='" + sectionName + "']")
                ?? targetNode.SelectSingleNode(".//Section[@name='" + ControlPrefix + sectionName + "']");
        }

        /// <summary>The tree of the dialog's pages (TreeHierarchy) in the node or below it; null where there is none.</summary>
        protected XmlNode GetXmlTreeHierarchyNode(XmlNode dialogNode)
        {
            if (dialogNode == null)
            {
                return null;
            }
            return dialogNode.Name == "TreeHierarchy" ? dialogNode : dialogNode.SelectSingleNode(".//TreeHierarchy");
        }

        /// <summary>Takes the control of the id (with or without the prefix) out of the dialog's template.</summary>
        protected void RemoveControl(XmlNode targetNode, string controlId)
        {
            if (targetNode == null || string.IsNullOrEmpty(controlId))
                return;
            List<XmlNode> found = new List<XmlNode>();
            foreach (XmlNode node in targetNode.SelectNodes(".//*[@Id]"))
            {
                string id = node.Attributes["Id"].Value;
                if (id == controlId || id == ControlPrefix + controlId)
                    found.Add(node);
            }
            foreach (XmlNode node in found)
                node.ParentNode.RemoveChild(node);
        }

        /// <summary>The callbacks the dialog's script calls, by name.</summary>
        protected virtual IDictionary<string, object> GetClientCallbacks()
        {
            return new Dictionary<string, object>();
        }

        /// <summary>The node of the tree below the anchor; null where the controller has none there.</summary>
        protected virtual IRequestedNodeInfo FillNodeInfo(string anchorId, string parentNodeId, string parentNodeText, string parentNodeAccName)
        {
            return null;
        }

        /// <summary>A node that holds the dialog of the page.</summary>
        protected virtual XmlNode ConstructXmlDialogContainingNode(string pageName)
        {
            XmlDocument document = new XmlDocument();
            XmlElement node = document.CreateElement("Dialog");
            node.SetAttribute("Id", ControlPrefix + pageName);
            document.AppendChild(node);
            PrepareXmlTemplate(node);
            return node;
        }

        protected virtual XmlNode GetXmlDialogContainingNode()
        {
            return ConstructXmlDialogContainingNode(DialogId);
        }

        /// <summary>Fills the dialog's template (ids, texts) before it is shown.</summary>
        protected virtual void PrepareXmlTemplate(XmlNode targetNode)
        {
        }

        protected virtual void CreatePropertyAdapters(ConfigPropertyContainer propertyContainer)
        {
        }

        protected virtual void CreatePropertyAdaptersForPage(IConfigPropertyContainer propertyContainer, string nodeId, string pageId)
        {
        }

        protected virtual void OnRequestPropertyPageContent(IAcfTreeEntry requestingTreeEntry, IConfigPropertyContainer propertyContainer)
        {
        }

        protected virtual void OnDialogInitialized()
        {
        }

        protected virtual void OnDialogShow()
        {
        }

        protected virtual void OnDialogDestroy()
        {
            PvcWrapper = null;
            foreach (KeyValuePair<string, ConfigObjectEventHandler> registration in m_AttributeRegistrations)
            {
                ConfigObject?.Events?.UnregisterAttributeChanged(registration.Key, registration.Value);
            }
            m_AttributeRegistrations.Clear();
        }

        protected virtual void OnSectionChanged(string oldSection, string newSection)
        {
        }

        protected virtual void OnLinkChanged(IRelationInfo rel, bool created, ConfigObjectEventArgs args)
        {
        }

        protected virtual void OnObjectChanged(ObjectChangedEventArgs args)
        {
        }
    }
}
