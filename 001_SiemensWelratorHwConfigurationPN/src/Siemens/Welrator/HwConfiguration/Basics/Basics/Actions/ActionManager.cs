/*
 * Execute clears the step list, gathers the action's objects and lets each object's ACFs register
 * steps through RegisterForStep. It then runs the steps in order and finishes with a follow-up
 * that depends on the kind. Objects come first from the itemized items (a create fills in missing
 * targets) and then from ActionObjects, and each is registered once. The instance keeps one run's
 * steps and the object now registering in fields, so InitAction must be called only while Execute
 * sets m_Registering. The result is true only for Okay or Warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// Runs one kind of action (create, edit, delete, exchange): it has the ACFs of each object of the action
    /// register their steps, then runs the steps by number, each with the object whose ACF registered it as the
    /// current object. A create makes the items' objects first; a delete deletes its objects after the steps.
    /// </summary>
    internal sealed class ActionManager : IActionManager
    {
        private readonly HwcnBasicsFacade m_Facade;
        private readonly ActionKind m_Kind;
        /// <summary>
        /// Each registered step is held as step number, registration order, callback and the object
        /// whose ACF registered it.
        /// </summary>
        private readonly List<Tuple<int, int, ActionStepCallback, IConfigObject>> m_Steps = new List<Tuple<int, int, ActionStepCallback, IConfigObject>>();
        /// <summary>
        /// The object whose InitAction is running. RegisterForStep stamps it on each step, and it
        /// is null outside the registration loop.
        /// </summary>
        private IConfigObject m_Registering;

        internal ActionManager(HwcnBasicsFacade facade, ActionKind kind)
        {
            m_Facade = facade;
            m_Kind = kind;
        }

        public bool IsCheckOnly => false;

        public void RegisterForStep(int stepNumber, ActionStepCallback step)
        {
            // m_Steps.Count gives the registration order used to break ties. For example, the
            // steps (5000,0,A), (1000,1,B) and (5000,2,C) run as B, A, C.
            m_Steps.Add(Tuple.Create(stepNumber, m_Steps.Count, step, m_Registering));
        }

        /// <summary>Runs the action; true when it came out without error.</summary>
        public bool Execute(IActionData actionData)
        {
            if (actionData == null)
            {
                throw new ArgumentNullException(nameof(actionData));
            }
            // Steps left from an earlier Execute on this instance would otherwise run again.
            m_Steps.Clear();
            var itemized = actionData as ItemizedActionData;
            var objects = new List<IConfigObject>();
            if (itemized != null)
            {
                foreach (ActionDataItem item in itemized.ItemsToRun)
                {
                    // Only a create makes objects. An item without a target gets one from Create
                    // and keeps it in Target.
                    if (m_Kind == ActionKind.Create && item.Target == null)
                    {
                        item.Target = Create(item);
                    }
                    // An item whose target is still null adds no object.
                    if (item.Target != null)
                    {
                        objects.Add(item.Target.ConfigObject);
                    }
                }
            }
            // The items' objects come before ActionObjects, so their ACFs register first.
            objects.AddRange(actionData.ActionObjects.Select(m_Facade.GetConfigObject));
            // An object that is both an item target and an action object registers its ACFs only
            // once.
            foreach (IConfigObject configObject in objects.Distinct())
            {
                // This is set before InitAction so that every step the object's ACFs register is
                // tied to it. A non-ConfigObject gets no InitAction call.
                m_Registering = configObject;
                (configObject as ConfigObject)?.InitAction(m_Kind, this, actionData);
            }
            m_Registering = null;
            var data = actionData as ActionData;
            // ToList snapshots the sorted steps, so a step registered while steps run is not run
            // in this pass.
            foreach (Tuple<int, int, ActionStepCallback, IConfigObject> step in m_Steps.OrderBy(s => s.Item1).ThenBy(s => s.Item2).ToList())
            {
                if (data != null)
                {
                    // Only an ActionData has a settable CurrentObject. For other IActionData types
                    // the steps run without it being set.
                    data.CurrentObject = step.Item4;
                }
                step.Item3(step.Item1, actionData);
                // Canceled or Failed stops the run: the later steps and the follow-ups below are
                // skipped.
                if (actionData.ReturnCode == ActionReturnCode.Canceled || actionData.ReturnCode == ActionReturnCode.Failed)
                {
                    return false;
                }
            }
            // This runs after all steps, so only requests that still lack an adapter get one.
            if (m_Kind == ActionKind.Edit && itemized != null)
            {
                AddRequestedAdapters(itemized);
            }
            if (m_Kind == ActionKind.Exchange && itemized != null)
            {
                // Targets of DeleteItem items are deleted unless a step already deleted them.
                // ToList fixes the list before any deletion.
                foreach (ConfigObject configObject in itemized.ItemsToRun.Where(i => i.ItemType == ActionDataItemType.DeleteItem)
                    .Select(i => i.Target?.ConfigObject).OfType<ConfigObject>().Where(o => !o.CoreObject.IsDeleted).ToList())
                {
                    configObject.Delete();
                }
            }
            if (m_Kind == ActionKind.Delete)
            {
                // The steps run while these objects still exist, and objects already deleted are
                // skipped.
                foreach (ConfigObject configObject in objects.OfType<ConfigObject>().Where(o => !o.CoreObject.IsDeleted))
                {
                    configObject.Delete();
                }
            }
            // Codes such as Error or NotAllowed give false even when every step ran.
            return actionData.ReturnCode == ActionReturnCode.Okay || actionData.ReturnCode == ActionReturnCode.Warning;
        }

        /// <summary>Creates the object of a create item below its parent, named and set up as the item says.</summary>
        private IConfigObject Create(ActionDataItem item)
        {
            // The item's custom arguments are copied into the parameter collection that
            // CreateObject takes.
            var parameters = new Siemens.Automation.Basics.NameObjectCollection();
            foreach (string name in item.CustomArguments.AllKeys)
            {
                parameters[name] = item.CustomArguments[name];
            }
            IConfigObject created = m_Facade.CreateObject(item.ObjectType, item.Parent, null, parameters, item.ActionData.FeedbackContext, item.IsTransient);
            foreach (Tuple<string, string, object> initial in item.InitialData)
            {
                // The tuple's second element is passed before its first, with the value third.
                CoreAttributeAccess.SetAttribute(created.CoreObject, initial.Item2, initial.Item1, initial.Item3);
            }
            return created;
        }

        /// <summary>An adapter of the attribute for each adapter an edit item asked for and no step gave.</summary>
        private static void AddRequestedAdapters(ItemizedActionData data)
        {
            // Items without a target are skipped.
            foreach (ActionDataItem item in data.ItemsToRun.Where(i => i.Target != null))
            {
                IConfigObject target = item.Target.ConfigObject;
                // A request is a pair of adapter name and attribute name. It is skipped when the
                // container already has an adapter under that name.
                foreach (Tuple<string, string> request in item.AdapterRequests.Where(r => data.PropertyContainer[r.Item1] == null))
                {
                    string attribute = request.Item2;
                    // The adapter reads and writes the attribute on each access. Its type is the
                    // attribute's declared type, or object when no properties are found.
                    var adapter = new ThinPropertyAdapter(target, target.CoreObject)
                    {
                        PropertyName = request.Item1,
                        PropertyType = target.AttributeAccess.GetAttributeProperties(attribute)?.Type ?? typeof(object),
                        GetHandler = a => target.AttributeAccess.GetGenericAttribute(attribute, new AttributeAccessCode()),
                        SetHandler = (a, value) => target.AttributeAccess.SetGenericAttribute(attribute, value)
                    };
                    // The adapter is added under the requested name, not the attribute name.
                    data.PropertyContainer.TryAddPropertyAdapter(request.Item1, adapter);
                }
            }
        }
    }
}
