using System;
using System.Collections.Generic;

using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
   /// <summary>
   /// The columns an auto-completion solution shows in the list (icon, name, info ...): one
   /// property adapter per column, found by its property name, in the order they were added.
   /// </summary>
   internal class BlockEditorSolutionPropertyContainer : IPropertyContainer
   {
      private readonly Dictionary<string, IPropertyAdapter> m_PropertyAdapters = new Dictionary<string, IPropertyAdapter>();
      private readonly List<string> m_Properties = new List<string>();

      /// <summary>
      /// Adds the adapter of a column; a later adapter of the same name replaces the earlier one.
      /// </summary>
      public void Add(IPropertyAdapter propertyAdapter)
      {
         if (propertyAdapter == null)
         {
            throw new ArgumentNullException(nameof(propertyAdapter));
         }
         if (!m_PropertyAdapters.ContainsKey(propertyAdapter.PropertyName))
         {
            m_Properties.Add(propertyAdapter.PropertyName);
         }
         m_PropertyAdapters[propertyAdapter.PropertyName] = propertyAdapter;
      }

      public IPropertyAdapter this[string name]
      {
         get
         {
            IPropertyAdapter propertyAdapter;
            return m_PropertyAdapters.TryGetValue(name, out propertyAdapter) ? propertyAdapter : null;
         }
      }

      public IList<string> Properties
      {
         get { return m_Properties; }
      }

      /// <summary>
      /// The values of a solution are read when shown, so the container itself never changes.
      /// </summary>
      public event EventHandler ObjectChanged
      {
         add { }
         remove { }
      }
   }
}
