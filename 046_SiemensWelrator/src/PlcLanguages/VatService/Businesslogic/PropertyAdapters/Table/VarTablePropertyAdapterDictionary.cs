using System;
using System.Collections;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.Model.Debugging;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Table
{
  #region IVatPropertyAdapterKeyValuePair Definition

  internal class VarTablePropertyAdapterDictionary : DictionaryBase
  {
    #region Indexer

    /// <summary>
    /// Gets the key/value pairs for the property given by the name-parameter.
    /// </summary>
    internal object this[string name]
    {
      get
      {
        var member = string.Empty;
        var name2 = string.Empty;

        // Enhanced mnemonic name: "PropertyName1.PropertyName2"
        int index = name.LastIndexOf('.');
        if (index > 0)
        {
          name2 = name.Substring(0, index);
          index++;
          member = name.Substring(index, name.Length - index);
        }
        else
        {
          return null;
        }

        var pa = Dictionary[member] as IPropertyAdapter;
        return pa;
      }
    }

    #endregion

    #region Construction

    public VarTablePropertyAdapterDictionary(VarTableBase table)
    {
      // Only the "Name" adapter is registered up front; other adapters are added with AddAdapter.
      Dictionary["Name"] = new VarTablePropertyAdapter(table, typeof(Automation.ObjectFrame.ICoreAttributes), "Name", typeof(string));
    }

    #endregion

    #region Methods

    /// <summary>
    /// This method fires the custom <see cref="VarTablePropertyAdapter.FirePropertyChangedEvent"/>.
    /// </summary>
    /// <param name="attributeSetName">The name of the attribute set.</param>
    /// <param name="attributeName">The name of the attribute.</param>
    internal void FirePropertyChangedEvent(string attributeSetName, string attributeName)
    {
      // An empty set name produces no dot, and the indexer then returns null, so the call below
      // throws a NullReferenceException. Callers must pass a non-empty attribute set name.
      var mnemonicIdentifier = string.Empty;
      if (attributeSetName != null && attributeSetName.Length > 0)
      {
        mnemonicIdentifier = attributeSetName + ".";
      }

      mnemonicIdentifier += attributeName;
      var pa = this[mnemonicIdentifier] as VarTablePropertyAdapter;
      pa.FirePropertyChangedEvent();
    }

    /// <summary>
    /// Add a property adapter to the dictionary
    /// </summary>
    /// <param name="attributeName">Attributename on which the property adpater is based on</param>
    /// <param name="adapter">Property adapter instance to be added</param>
    internal void AddAdapter(string attributeName, IPropertyAdapter adapter)
    {
      // Adding an adapter for an attribute that is already registered replaces the old one.
      Dictionary[attributeName] = adapter;
    }

    /// <summary>
    /// Removes a property adapter from the dictionary
    /// </summary>
    /// <param name="attributeName">Name of attribute of the property adapter to be removed</param>
    internal void RemoveAdapter(string attributeName)
    {
      if (Dictionary.Contains(attributeName))
      {
        Dictionary.Remove(attributeName);
      }
    }
    #endregion
  }

  #endregion IVatPropertyAdapterKeyValuePair Definition
}
