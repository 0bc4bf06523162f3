using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// The data of an action on configuration objects: the objects it acts on, its feedback context, its custom
    /// arguments and how it came out. The current object is the one whose step runs.
    /// </summary>
    public class ActionData : IActionData
    {
        private readonly List<ICoreObject> m_ActionObjects = new List<ICoreObject>();
        private readonly List<IFinalizeImportOrMigration> m_Finalizers = new List<IFinalizeImportOrMigration>();

        internal ActionData(IHwcnBasicsFacade facade)
        {
            Facade = facade;
        }

        internal IHwcnBasicsFacade Facade { get; }

        public IConfigObject CurrentObject { get; internal set; }

        public IFeedbackContext FeedbackContext { get; private set; }

        public NameObjectCollection CustomArguments { get; } = new NameObjectCollection();

        public ActionReturnCode ReturnCode { get; set; }

        public ActionModes ActionMode { get; set; }

        public IEnumerable<ICoreObject> ActionObjects => m_ActionObjects;

        /// <summary>The ACFs whose finalization of an import or migration is to run after the action's steps.</summary>
        internal IEnumerable<IFinalizeImportOrMigration> Finalizers => m_Finalizers;

        public void FinalizeImportOrMigration(IFinalizeImportOrMigration acf)
        {
            if (acf != null && !m_Finalizers.Contains(acf))
            {
                m_Finalizers.Add(acf);
            }
        }

        public void Init(IFeedbackContext feedbackContext)
        {
            FeedbackContext = feedbackContext;
            ReturnCode = ActionReturnCode.Okay;
        }

        public void AddObject(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }
            m_ActionObjects.Add(coreObject);
        }
    }

    /// <summary>
    /// The data of an action given item by item (create, edit, exchange): each item names its target object (or the
    /// type and parent of the object to create) and its own arguments; the items form a chain.
    /// </summary>
    public class ItemizedActionData : ActionData, ICreateActionData, IEditActionData, IExchangeActionData
    {
        private readonly List<ActionDataItem> m_Items = new List<ActionDataItem>();

        internal ItemizedActionData(IHwcnBasicsFacade facade)
            : base(facade)
        {
        }

        public IEnumerable<IActionDataItem> Items => m_Items;

        public IActionDataItem FirstItem => m_Items.FirstOrDefault();

        public string EditMode { get; private set; }

        /// <summary>The property adapters the edit gathered.</summary>
        public IConfigPropertyContainer PropertyContainer { get; } = new ConfigPropertyContainer();

        public bool Handled { get; set; }

        public void Init(IFeedbackContext feedbackContext, string editMode)
        {
            Init(feedbackContext);
            EditMode = editMode;
        }

        public ActionObjectRoles GetRoles(IConfigBase configObject)
        {
            ActionObjectRoles roles = ActionObjectRoles.None;
            foreach (ActionDataItem item in m_Items.Where(i => SameObject(i.Target, configObject)))
            {
                roles |= item.Role;
            }
            if (configObject != null && ActionObjects.Contains(configObject.CoreObject))
            {
                roles |= ActionObjectRoles.ActionObject;
            }
            return roles;
        }

        public IActionDataItem GetFirstItem(IConfigBase configObject, ActionObjectRoles role)
        {
            return GetItems(configObject, role).FirstOrDefault();
        }

        public IEnumerable<IActionDataPrioEditItem> GetItems(IConfigBase configObject, ActionObjectRoles role)
        {
            return m_Items.Where(i => SameObject(i.Target, configObject) && (role == ActionObjectRoles.None || role == ActionObjectRoles.Any || (i.Role & role) != 0)).ToList();
        }

        /// <summary>The objects of the action below which the core object lies (itself where it is one of them).</summary>
        public IEnumerable<ICoreObject> GetRootObjects(ICoreObject coreObject)
        {
            var roots = new List<ICoreObject>();
            foreach (ICoreObject root in m_Items.Where(i => i.Target != null).Select(i => i.Target.CoreObject).Concat(ActionObjects).Distinct())
            {
                for (ICoreObject current = coreObject; current != null; current = current.GetParent())
                {
                    if (current.Equals(root))
                    {
                        roots.Add(root);
                        break;
                    }
                }
            }
            return roots;
        }

        public IActionDataCreateItem AddItem(IConfigObjectTypeInfo objectType, IConfigBase parent)
        {
            return Add(new ActionDataItem(this, ActionDataItemType.CreateItem, ActionObjectRoles.Create) { ObjectType = objectType, Parent = parent });
        }

        public IActionDataCreateItem AddItem(IConfigObjectTypeInfo objectType, IConfigBase parent, bool isTransient)
        {
            return Add(new ActionDataItem(this, ActionDataItemType.CreateItem, ActionObjectRoles.Create) { ObjectType = objectType, Parent = parent, IsTransient = isTransient });
        }

        public IActionDataEditItem AddItemToEdit(IConfigBase configObject)
        {
            return Add(new ActionDataItem(this, ActionDataItemType.EditItem, ActionObjectRoles.EditRoot) { Target = configObject });
        }

        public IActionDataExchangeItem AddItemToExchange(IConfigBase configObject, IConfigObjectTypeInfo newType)
        {
            return Add(new ActionDataItem(this, ActionDataItemType.ExchangeItem, ActionObjectRoles.Exchange) { Source = configObject, Target = configObject, ObjectType = newType });
        }

        public IActionDataItem AddItemToCreate(IConfigObjectTypeInfo objectType, IConfigBase parent)
        {
            return AddItem(objectType, parent);
        }

        /// <summary>The data takes items to create at any time (<see cref="AddItemToCreate"/>).</summary>
        public bool CanAddCreateItems => true;

        public IActionDataItem AddItemToDelete(IConfigBase configObject)
        {
            return Add(new ActionDataItem(this, ActionDataItemType.DeleteItem, ActionObjectRoles.Source) { Source = configObject, Target = configObject });
        }

        internal IEnumerable<ActionDataItem> ItemsToRun => m_Items;

        public void Reset()
        {
            m_Items.Clear();
        }

        private ActionDataItem Add(ActionDataItem item)
        {
            if (m_Items.Count > 0)
            {
                m_Items[m_Items.Count - 1].Next = item;
            }
            m_Items.Add(item);
            return item;
        }

        private static bool SameObject(IConfigBase a, IConfigBase b)
        {
            return a != null && b != null && a.CoreObject.Equals(b.CoreObject);
        }
    }

    /// <summary>
    /// One item of an itemized action: the object it is about (created by the action for a create item), its
    /// arguments and the values the object is to start with.
    /// </summary>
    public class ActionDataItem : IActionDataEditItem, IActionDataPrioEditItem, IActionDataExchangeItem, IActionDataCreateItem
    {
        private readonly List<Tuple<string, string, object>> m_InitialData = new List<Tuple<string, string, object>>();
        private readonly List<Tuple<string, string>> m_AdapterRequests = new List<Tuple<string, string>>();
        private readonly List<string> m_KeptAttributes = new List<string>();

        internal ActionDataItem(IActionData actionData, ActionDataItemType itemType, ActionObjectRoles role)
        {
            ActionData = actionData;
            ItemType = itemType;
            Role = role;
        }

        public IActionData ActionData { get; }

        public ActionDataItemType ItemType { get; }

        internal ActionObjectRoles Role { get; }

        public IConfigBase Target { get; internal set; }

        public NameObjectCollection CustomArguments { get; } = new NameObjectCollection();

        public IActionDataItem Next { get; internal set; }

        /// <summary>The type of the object to create, or the type an exchanged object gets.</summary>
        public IConfigObjectTypeInfo ConfigObjectType => ObjectType;

        internal IConfigObjectTypeInfo ObjectType { get; set; }

        internal IConfigBase Parent { get; set; }

        /// <summary>Whether a create item's object lives only in memory.</summary>
        internal bool IsTransient { get; set; }

        /// <summary>The object a create item's object is made below.</summary>
        public IConfigBase ParentObject => Parent;

        public IConfigBase Source { get; internal set; }

        public IConfigBase TemporaryObject { get; internal set; }

        public event TemporaryObjectCreatedEventHandler TemporaryObjectCreated;

        /// <summary>The values the object starts with, by attribute set (null: the object's own attributes) and name.</summary>
        internal IEnumerable<Tuple<string, string, object>> InitialData => m_InitialData;

        internal IEnumerable<Tuple<string, string>> AdapterRequests => m_AdapterRequests;

        /// <summary>The attributes an exchanged object keeps (null entry: all of them).</summary>
        internal IEnumerable<string> KeptAttributes => m_KeptAttributes;

        public void SetInitialData(string attributeSet, string attributeName, object value)
        {
            m_InitialData.Add(Tuple.Create(attributeSet, attributeName, value));
        }

        public IList<string> AdapterNames => m_AdapterRequests.Select(r => r.Item1).ToList();

        public void AddPropertyAdapterRequest(string adapterName, string propertyName)
        {
            m_AdapterRequests.Add(Tuple.Create(adapterName, propertyName));
        }

        public bool TryAddPropertyAdapter(Siemens.Automation.Basics.DataBinding.IPropertyAdapter propertyAdapter, int priority)
        {
            return propertyAdapter != null && (ActionData as IEditActionData)?.PropertyContainer.TryAddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter) == true;
        }

        public bool TryAddPropertyAdapter(Siemens.Automation.Basics.DataBinding.IPropertyAdapter propertyAdapter)
        {
            return TryAddPropertyAdapter(propertyAdapter, 0);
        }

        public void KeepAttribute(string attribute)
        {
            m_KeptAttributes.Add(attribute);
        }

        public void KeepAllAttributes()
        {
            m_KeptAttributes.Add(null);
        }

        internal void OnTemporaryObjectCreated(IConfigBase temporaryObject)
        {
            TemporaryObject = temporaryObject;
            TemporaryObjectCreated?.Invoke(this, new TemporaryObjectCreatedEventArgs(this));
        }
    }
}
