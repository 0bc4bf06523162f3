/*
 * Wraps a browsable block object so it can serve as a property page selection and also as its own
 * property container. Browsing calls and type information forward to the wrapped object and to the
 * type info captured at construction. Property lookups go to the wrapped object's property
 * container, except the name property of library blocks, which a lazily created handler replaces
 * with a read-only adapter. Service requests for the browsable or container interfaces return this
 * wrapper, so consumers always meet the overridden name lookup. Equality depends only on the
 * wrapped object.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.Decorators;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.Impl
{
   
  internal class NetworkPropertyPageSelection : IPropertyPageSelection, IPropertyContainer
  {
    private readonly IBrowsable m_BlockImposter;
    private readonly IProvideProjectTexts m_ProjectTextsProvider;
    /// <summary>
    /// This is captured once in the constructor. All type-info members below forward to it, while
    /// GetBrowsableType returns this wrapper itself.
    /// </summary>
    private readonly IBrowsableTypeInfo m_WrappedTypeInfo;
    /// <summary>
    /// This is resolved once at construction. It serves every property lookup, the name list and
    /// change events, apart from the library block name case.
    /// </summary>
    private readonly IPropertyContainer m_CorePropertyContainer;

    /// <summary>
    /// Stays null until BlockNameFromLibrarySupport is first read, then holds that handler for the
    /// life of this selection.
    /// </summary>
    private IBlockNameFromLibraryHandler m_BlockNameFromLibraryHandler;

    public NetworkPropertyPageSelection(IBrowsable blockImposter, IProvideProjectTexts projectTextsProvider)
    {
      if (blockImposter == null)
      {
        throw new ArgumentNullException("blockImposter");
      }
      if(projectTextsProvider == null)
      {
        throw new ArgumentNullException("projectTextsProvider");
      }

      m_BlockImposter = blockImposter;
      m_ProjectTextsProvider = projectTextsProvider;
      m_WrappedTypeInfo = blockImposter.GetBrowsableType();
      m_CorePropertyContainer = blockImposter.AccessService<IPropertyContainer>();
    }

    public IBrowsableTypeInfo GetBrowsableType()
    {
      return this;
    }

    public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
    {
      return m_BlockImposter.GetRelatedObjects(relationNames, filter, sorter, preloadAttributes, collectionBehavior);
    }

    public bool IsLink
    {
      get { return m_BlockImposter.IsLink; }
    }

    public bool IsDeleted
    {
      get { return m_BlockImposter.IsDeleted; }
    }

    public bool SupportsMultiRelationQuery
    {
      get { return m_BlockImposter.SupportsMultiRelationQuery; }
    }

    public IBrowsableTypeInfo[] GetBaseTypes()
    {
      return m_WrappedTypeInfo.GetBaseTypes();
    }

    public string GetNameOfNameAttribute()
    {
      return m_WrappedTypeInfo.GetNameOfNameAttribute();
    }

    public MultiLanguageString GetLocalizedTypeName(bool plural)
    {
      return m_WrappedTypeInfo.GetLocalizedTypeName(plural);
    }

    public MultiLanguageString GetLocalizedAttributeName(string attributeName)
    {
      return m_WrappedTypeInfo.GetLocalizedAttributeName(attributeName);
    }

    public ImageResource GetIcon()
    {
      return m_WrappedTypeInfo.GetIcon();
    }

    public string TypeName
    {
      get { return m_WrappedTypeInfo.TypeName; }
    }

    private IBlockNameFromLibraryHandler BlockNameFromLibrarySupport
    {
      get
      {
        return m_BlockNameFromLibraryHandler ??
               (m_BlockNameFromLibraryHandler = new BlockNameFromLibraryHandler(() => m_BlockImposter.GetService<ICoreObject>()));
      }
    }

    IPropertyAdapter IPropertyContainer.this[string name]
    {
      get
      {
        // IsLibraryBlock is evaluated on every lookup. Only the name property of a library block
        // gets the read-only adapter. Every other name, and the name of a non-library block, comes
        // from the core container.
        if (BlockNameFromLibrarySupport.IsLibraryBlock() && name == BlockNameFromLibraryHandler.NamePropertyString)
        {
          return BlockNameFromLibrarySupport.GetBlockNameFromLibraryReadOnlyPropertyAdapter();
        }

        return m_CorePropertyContainer[name];
      }
    }

    IList<string> IPropertyContainer.Properties
    {
      get { return m_CorePropertyContainer.Properties; }
    }

    event EventHandler IPropertyContainer.ObjectChanged
    {
      add { m_CorePropertyContainer.ObjectChanged += value; }
      remove { m_CorePropertyContainer.ObjectChanged -= value; }
    }

    /// <summary>
    /// Answering with this for both interfaces makes service consumers use the overridden indexer
    /// instead of the wrapped object's own container. Every other service type is forwarded to the
    /// wrapped object.
    /// </summary>
    object IServiceProvider.GetService(Type serviceType)
    {
      if (serviceType == typeof(IBrowsable))
      {
        return this;
      }

      if (serviceType == typeof(IPropertyContainer))
      {
        return this;
      }

      return ((IServiceProvider)m_BlockImposter).GetService(serviceType);
    }

    /// <summary>
    /// Routes to the object overload, so the other selection must also be of this type and wrap an
    /// equal object.
    /// </summary>
    bool IEquatable<IPropertyPageSelection>.Equals(IPropertyPageSelection other)
    {
      return this.Equals(other);
    }

    public IEnumerable<IBrowsable> GetProjectTextBrowsable()
    {
      return m_ProjectTextsProvider.GetProjectTextsBrowsables();
    }

    public override bool Equals(object obj)
    {
      var that = obj as NetworkPropertyPageSelection;

      // The project texts provider takes no part in equality.
      return that != null && m_BlockImposter.Equals(that.m_BlockImposter);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        // Only the wrapped object is mixed in (twice), as Equals compares it alone.
        var hashCode = (m_BlockImposter != null ? m_BlockImposter.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (m_BlockImposter != null ? m_BlockImposter.GetHashCode() : 0);

        return hashCode;
      }
    }
  }
}
