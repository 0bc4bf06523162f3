using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing
{
	/// <summary>
	/// Class to decouple property container and table/entry classes.
	/// Moving this class into the VarService domain model leads to severe problems
	/// with Openness domain model because the managed wrapper allows only Func\<string> 
	/// to access table properties as string 
	/// plus all names/IDs of table/entry properties must be adetped.
	/// For  business logic types this results also in severe cast problems.
	/// </summary>
	internal abstract class OpnsPropertyContainerBase : IPropertyContainer
    {
        /// <summary>
        /// Created lazily by Dictionary; stays null until the first lookup, so Clear on an
        /// untouched container has nothing to do.
        /// </summary>
        private PEDictionary<string, IPropertyAdapter> m_Adapters;

		protected abstract string ConvertModelAttributeToPropertyAdapterAttributeId(string attribute);

        protected IDictionary<string, IPropertyAdapter> Dictionary
		{
			get
			{
				if (m_Adapters == null)
				{
					m_Adapters = new PEDictionary<string, IPropertyAdapter>();
				}
				return m_Adapters;
			}
		}

        protected IPropertyContainer VarBLPropertyContainer { get; }
		protected ICoreObject Parent { get; }

        /// <summary>
        /// Both arguments are required; every lookup, the property list and change events go
        /// through the business logic container.
        /// </summary>
        public OpnsPropertyContainerBase(IPropertyContainer varBLPropertyContainer, ICoreObject parent)
		{
			if (varBLPropertyContainer == null)
            {
				throw new ArgumentNullException(nameof(varBLPropertyContainer));
			}
			if(parent == null)
            {
				throw new ArgumentNullException(nameof(parent));
			}
			VarBLPropertyContainer = varBLPropertyContainer;
			Parent = parent;
		}

		public void Clear()
		{
			m_Adapters?.Clear();
		}

		/// <summary>
		/// If "name" is known, it was created before and thus can be provided 
		/// without knowning the Openness property type.
		/// If "name" is unknown, the property of the business logic container is returned.
		/// </summary>
		/// <param name="name">name of the property</param>
		/// <returns>Openness domain property on BusinessLogic TablePropertyContainer item customized</returns>
		protected virtual IPropertyAdapter GetOrCreateOpnsProperty(string name)
		{
			IPropertyAdapter result;
			// check if name is known
			if (Dictionary.TryGetValue(name, out result))
			{
				return result;
			}

			if(result != null)
            {
				Dictionary.Add(name, result);
			}
			if(result == null)
            {
				// Unknown names fall through to the business logic container under the name as
				// given; the result is not cached.
				result = VarBLPropertyContainer[name];
			}
			return result;
		}

        public IPropertyAdapter this[string name]
		{
			get
			{
				// The converted id is only used when the lookup by the plain name gives null.
				string attr = ConvertModelAttributeToPropertyAdapterAttributeId(name);
				IPropertyAdapter opnsProperty = GetOrCreateOpnsProperty(name);
				if (opnsProperty == null)
				{
					opnsProperty = VarBLPropertyContainer[attr];
				}
				return opnsProperty;
			}
		}

        /// <summary>
        /// The names come straight from the business logic container, so this list and the indexer
        /// agree only as far as the conversion maps names back.
        /// </summary>
        public IList<string> Properties
		{
			get
			{
				IList<string> opnsNames = VarBLPropertyContainer.Properties;
				return opnsNames;
			}
		}

		/// <summary>
		/// Handlers are attached to the business logic container itself, so they fire on its
		/// changes and must be removed there too.
		/// </summary>
		public event EventHandler ObjectChanged
		{
			add { VarBLPropertyContainer.ObjectChanged += value; }
			remove { VarBLPropertyContainer.ObjectChanged -= value; }
		}

	}
}
