/*
 * Builds the common get-properties command out of items, each naming a core object. Execute checks
 * CanExecute first, then reads every item. Reading an item probes each selected attribute once and
 * skips those the object doesn't hold. For each attribute it keeps, it builds a thin adapter whose
 * handlers read and write the attribute live. Items added by identifier have no selected names,
 * and Reset clears all items.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic
{
    /// <summary>
    /// The common command that reads property adapters of hardware objects. An item of selected properties gets an adapter
    /// for each named attribute the object holds (none for one it lacks). The property sets named by an identifier are
    /// those of the property page definitions, which this factory has none of: such an item can't execute.
    /// </summary>
    internal class GetPropertiesCommand : IGetPropertiesCommand
    {
        public string CommandId => "Hwcn.Common.GetProperties";

        public IList<IBaseCommandItem> Items { get; } = new List<IBaseCommandItem>();

        public IGetSelectedPropertiesCommandItem AddGetSelectedPropertiesCommandItem(ICoreObject coreObject, IEnumerable<string> selectedProperties)
        {
            // ToList copies the names at the time of adding, so later changes to the caller's
            // sequence don't affect the item. A null sequence stays null, which makes the command
            // not applicable.
            var item = new Item(coreObject, selectedProperties?.ToList(), null);
            Items.Add(item);
            return item;
        }

        public IGetPropertiesCommandItem AddGetPropertiesItem(ICoreObject coreObject, string identifierOfProperties)
        {
            // The null selection means that once this item is present, CanExecute returns
            // NotApplicable for the whole command.
            var item = new Item(coreObject, null, identifierOfProperties);
            Items.Add(item);
            return item;
        }

        /// <summary>Executable when there are items, each names a configuration object and selects its properties by name.</summary>
        public CommonCommandResult CanExecute()
        {
            // An empty command is NotExecutable, which is distinct from the NotApplicable given
            // when items can't be read.
            if (Items.Count == 0)
            {
                return CommonCommandResult.NotExecutable;
            }
            // A single failing item makes the whole command NotApplicable, and ConfigObject is
            // resolved again on each call. Cast<Item> requires every entry to be an Item; any
            // other entry put into the public list makes this throw.
            return Items.Cast<Item>().All(item => item.ConfigObject != null && item.SelectedProperties != null) ? CommonCommandResult.Executable : CommonCommandResult.NotApplicable;
        }

        public CommonCommandResult Execute()
        {
            CommonCommandResult canExecute = CanExecute();
            // Nothing is read unless every item passes, so no item is left half done.
            if (canExecute != CommonCommandResult.Executable)
            {
                return canExecute;
            }
            foreach (Item item in Items)
            {
                // Each Read replaces the item's Properties, so executing twice builds new
                // adapters.
                item.Read();
            }
            return CommonCommandResult.Executed;
        }

        public void Reset()
        {
            // Items already returned to callers keep the Properties they read.
            Items.Clear();
        }

        private sealed class Item : IGetSelectedPropertiesCommandItem, IGetPropertiesCommandItem
        {
            private readonly ICoreObject m_CoreObject;
            private readonly string m_IdentifierOfProperties;

            internal Item(ICoreObject coreObject, IList<string> selectedProperties, string identifierOfProperties)
            {
                m_CoreObject = coreObject;
                SelectedProperties = selectedProperties;
                m_IdentifierOfProperties = identifierOfProperties;
            }

            /// <summary>
            /// Computed on every access; null when the core object is null or gives no
            /// configuration object.
            /// </summary>
            internal IConfigObject ConfigObject => m_CoreObject?.GetConfigObject();

            internal IList<string> SelectedProperties { get; }

            /// <summary>
            /// Null until Read has run.
            /// </summary>
            public IPropertyContainer Properties { get; private set; }

            /// <summary>An adapter over each selected attribute the object holds.</summary>
            internal void Read()
            {
                // Fetched once, so the probe and the handlers all use the same configuration
                // object.
                IConfigObject configObject = ConfigObject;
                var properties = new ConfigPropertyContainer();
                foreach (string name in SelectedProperties)
                {
                    var accessCode = new AttributeAccessCode();
                    // This read only decides whether the attribute is included and which type is
                    // reported.
                    object value = configObject.AttributeAccess.GetGenericAttribute(name, accessCode);
                    if (!accessCode.IsOkay)
                    {
                        continue;
                    }
                    string attribute = name;
                    // The handlers capture the name and the object rather than the probed value,
                    // so they always see the attribute's current state. PropertyType is the
                    // runtime type of the probed value, or object when that value is null.
                    properties.Add(new ThinPropertyAdapter(configObject, m_CoreObject)
                    {
                        PropertyName = attribute,
                        PropertyType = value?.GetType() ?? typeof(object),
                        GetHandler = adapter => configObject.AttributeAccess.GetGenericAttribute(attribute, new AttributeAccessCode()),
                        SetHandler = (adapter, newValue) => configObject.AttributeAccess.SetGenericAttribute(attribute, newValue)
                    });
                }
                Properties = properties;
            }

            public void CreateMacro(int index, StreamWriter streamWriter)
            {
                // Doubled braces are literal braces in the format string. Index 2 with names A and
                // B writes getPropertiesCommand.AddGetSelectedPropertiesCommandItem(coreObject2,
                // new[] { "A", "B" });. An identifier item writes
                // AddGetPropertiesItem(coreObject2, "id") instead.
                streamWriter.WriteLine(m_IdentifierOfProperties == null
                    ? "getPropertiesCommand.AddGetSelectedPropertiesCommandItem(coreObject{0}, new[] {{ \"{1}\" }});"
                    : "getPropertiesCommand.AddGetPropertiesItem(coreObject{0}, \"{1}\");", index, m_IdentifierOfProperties ?? string.Join("\", \"", SelectedProperties));
            }
        }
    }
}
