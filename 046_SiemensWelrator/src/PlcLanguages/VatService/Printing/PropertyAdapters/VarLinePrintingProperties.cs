using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.VatService.Printing.PropertyAdapters
{
    /// <summary>
	/// Implementation of the IPropertyContainer for IVarLinePrinting.
	/// </summary>
	internal sealed class VarLinePrintingProperties : IPropertyContainer
	{
        #region member variables

        /// <summary>
        /// Keys match the AttributeId of each adapter, for example "TagName", so a name gives back
        /// the adapter that reports that attribute.
        /// </summary>
        private Dictionary<string, IPropertyAdapter> m_PropertyAdapters;

        #endregion

        /// <summary>
		/// Initializes a new instance of the <see cref="VarLinePrintingProperties"/> class.
		/// </summary>
		/// <param name="varLinePrinting">IVarLinePrinting </param>
		public VarLinePrintingProperties(IVarLinePrinting varLinePrinting)
		{
            // The adapter set is fixed when the object is built. Every line exposes these six
            // names in this order.
            m_PropertyAdapters = new Dictionary<string, IPropertyAdapter>();
            m_PropertyAdapters["Address"] = new AddressPropertyAdapter(varLinePrinting);
            m_PropertyAdapters["TagName"] = new TagNamePropertyAdapter(varLinePrinting);
            m_PropertyAdapters["Comment"] = new CommentPropertyAdapter(varLinePrinting);
            m_PropertyAdapters["ModifyValue"] = new ModifyValuePropertyAdapter(varLinePrinting);
            m_PropertyAdapters["ForceValue"] = new ForceValuePropertyAdapter(varLinePrinting);
            m_PropertyAdapters["Format"] = new FormatPropertyAdapter(varLinePrinting);
		}

		/// <summary>
        /// Gets the <see cref="IPropertyAdapter"/> with the specified property <paramref name="name"/>.
		/// </summary>
		/// <value>IPropertyAdapter.</value>
        public IPropertyAdapter this[string name]
        {
            get
            {
                // A null or empty name returns null instead of letting the dictionary throw on a
                // null key.
                if (string.IsNullOrEmpty(name))
                {
                    return null;
                }

                IPropertyAdapter adapter;
                if (m_PropertyAdapters.TryGetValue(name, out adapter))
                {
                    return adapter;
                }

                return null;
            }
        }

		/// <summary>
		/// Gets the properties.
		/// </summary>
		/// <value>The properties.</value>
		public IList<string> Properties
        {
			// Returns a copy, so callers cannot change the adapter set through the list.
			get { return new List<string>(m_PropertyAdapters.Keys); }
		}

        /// <summary>
        /// Adding or removing a handler does nothing, and the event is never raised. Printed lines
        /// are read-only snapshots.
        /// </summary>
        public event System.EventHandler ObjectChanged
        {
            add { 
            }
            remove {
            }
        }
	}
}
