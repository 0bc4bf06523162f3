using System;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.UI.Properties;
using Siemens.Welrator.Safety.UI.Resources;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    /// <summary>
    /// Property container for the Object-Picker Nodes
    /// </summary>
    internal class ObjectPickerPropertyContainer : BasePropertyContainer
    {
        #region nested types

        /// <summary>
        /// An Adapter for the name of the failsafe object
        /// </summary>
        private class NameAdapter : BaseAdapter
        {
            /// <summary>
            /// The Object Picker Node to get information's from.
            /// </summary>
            private readonly IFailsafeObjectPickerNode m_ObjectPickerNode;

            /// <summary>
            /// Initializes a new instance of the <see cref="NameAdapter"/> class.
            /// </summary>
            /// <param name="objectPickerNode">The object picker node.</param>
            public NameAdapter(IFailsafeObjectPickerNode objectPickerNode)
            {
                // A null node is not checked here; it fails only when Name is read.
                m_ObjectPickerNode = objectPickerNode;
            }

            /// <summary>
            /// The unique name of the adapter
            /// </summary>
            protected override string PropertyName
            {
                get { return "Name"; }
            }

            /// <summary>
            /// Gets the adapted type.
            /// </summary>
            protected override Type PropertyType
            {
                get { return typeof(string); }
            }

            /// <summary>
            /// Gets or sets the object wrapped by this adapter.
            /// </summary>
            protected override object PropertyValue
            {
                get
                {
                    // The name is read from the node each time, so renames show up without
                    // rebuilding.
                    return m_ObjectPickerNode.Name;
                }
                set
                {
                    throw new ReadOnlyException("The property adapter is a read only adapter.");
                }
            }

            /// <summary>
            /// Gets a value indicating if the adapter is readonly.
            /// </summary>
            protected override bool ReadOnly
            {
                get { return true; }
            }
        }

        #endregion nested types

        #region construction / destruction

        /// <summary>
        /// Instantiates a new instance of the <see cref="ObjectPickerPropertyContainer" /> class.
        /// </summary>
        /// <param name="nameProperty">The name of the property to set in the name adapter.</param>
        /// <param name="objectPickerNode">The object picker node.</param>
        /// <param name="includeNumberAdapter">If true, then an extra number adapter will be added; otherwise only the name adapter will be added.</param>
        public ObjectPickerPropertyContainer(string nameProperty, IFailsafeObjectPickerNode objectPickerNode, bool includeNumberAdapter)
        {
            // The name column's key comes from the caller, while the number column always uses the
            // fixed key "Number".
            PropertyList.Add(nameProperty);
            AdapterMap.Add(nameProperty, new NameAdapter(objectPickerNode));
            // The number column is appended after the name. Without it the container has a single
            // column.
            if (includeNumberAdapter)
            {
                var blockNumberAdapter = new BlockNumberAdapter(objectPickerNode);
                AdapterMap.Add("Number", blockNumberAdapter);
                PropertyList.Add("Number");
            }
        }
        #endregion construction & destruction
    }
}
