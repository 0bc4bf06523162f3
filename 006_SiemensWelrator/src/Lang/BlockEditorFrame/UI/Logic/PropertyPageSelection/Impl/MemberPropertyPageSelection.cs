/*
 * Presents one block interface member as a property page selection. Property lookups and change
 * events go to the member's property container, cached at construction, with the name property
 * remapped and some missing properties replaced by empty adapters. Browsing type information comes
 * from the browsable behind the member's structure item, with fixed fallbacks when none exists.
 * Service requests for the selection's own interfaces are answered here, and the rest go to the
 * member. Equality and hashing follow the wrapped member.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.Impl
{
  internal class MemberPropertyPageSelection : IPropertyPageSelection, IBrowsable, IBrowsableTypeInfo, IPropertyContainer, IServiceProvider, IEquatable<IPropertyPageSelection>, IProjectTextSelection
  {
    private readonly IMember m_Member;
    private readonly IWorkingContextProvider m_WorkingContextProvider;
    /// <summary>
    /// Cached once from the member; the indexer, the property list and the change event all use
    /// this instance.
    /// </summary>
    private readonly IPropertyContainer m_PropertyContainer;
    private const String PropertyName = "Name";

    /// <summary>
    /// Outside subclasses, instances come from Create; both arguments must be non-null or
    /// construction throws.
    /// </summary>
    protected MemberPropertyPageSelection(IMember member, IWorkingContextProvider workingContextProvider)
    {
      if(member == null)
      {
        throw new ArgumentNullException("member");
      }
      if(workingContextProvider == null)
      {
        throw new ArgumentNullException("workingContextProvider");
      }
      m_Member = member;
      m_WorkingContextProvider = workingContextProvider;
      m_PropertyContainer = member.GetPropertyContainer();
    }

    internal static IPropertyPageSelection Create(IMember member, IWorkingContextProvider workingContextProvider)
    {
      return new MemberPropertyPageSelection(member, workingContextProvider);
    }

    /// <summary>
    /// Returns null when the member offers no structure item or that item offers no IBrowsable; the
    /// type info members below use null to pick their fallbacks. The structure item must implement
    /// IServiceProvider, or the cast throws.
    /// </summary>
    private IBrowsable GetBrowsableMember(IMember member)
    {
      object s = member.GetService(typeof(IStructureItem));
      if(s != null)
      {
        IBrowsable browsable = (((IServiceProvider)s).GetService(typeof(IBrowsable)) as IBrowsable);
        return browsable;
      }
      return null;
    }

    #region IBrowsable Members

    bool IBrowsable.IsLink
    {
      get { return false; }
    }

    bool IBrowsable.IsDeleted
    {
      // A disposed member reports the selection as deleted.
      get { return m_Member.IsDisposed; }
    }

    IBrowsableTypeInfo IBrowsable.GetBrowsableType()
    {
      return this;
    }

    bool IBrowsable.SupportsMultiRelationQuery
    {
      get { return false; }
    }

    /// <summary>
    /// Relation browsing is not offered; callers get null rather than an empty collection.
    /// </summary>
    IBrowsableCollection IBrowsable.GetRelatedObjects(String[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, String[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
    {
      return null;
    }

    #endregion IBrowsable Members

    #region IBrowsableTypeInfo Members


    String IBrowsableTypeInfo.TypeName
    {
      get
      {
        // Because we can get different values (non-editable scenario),
        // we need to retrieve different type names from IBrowsableTypeInfo
        // We need this e.g. for properties sorting and IBrowsableTypeInfo.GetLocalizedTypeName()
        String fullName = m_Member.GetPropertyContainer().GetType().FullName;
        // Only the Project and Library scopes keep the plain full type name; any other scope, and
        // a null context or scope, get ".Online" appended, so one container type yields two type
        // names.
        String scope = (m_WorkingContextProvider?.WorkingContext?.Scope);
        if(scope == "Project" || scope == "Library")
        {
          return fullName;
        }
        else
        {
          return fullName + ".Online";
        }
      }
    }

    IBrowsableTypeInfo[] IBrowsableTypeInfo.GetBaseTypes()
    {
      IBrowsable browsable = GetBrowsableMember(m_Member);
      if(browsable != null)
      {
        return browsable.GetBrowsableType().GetBaseTypes();
      }
      return null;
    }

    String IBrowsableTypeInfo.GetNameOfNameAttribute()
    {
      IBrowsable browsable = GetBrowsableMember(m_Member);
      if(browsable != null)
      {
        return browsable.GetBrowsableType().GetNameOfNameAttribute();
      }
      return String.Empty;
    }

    MultiLanguageString IBrowsableTypeInfo.GetLocalizedTypeName(Boolean plural)
    {
      IBrowsable browsable = GetBrowsableMember(m_Member);
      if(browsable != null)
      {
        return browsable.GetBrowsableType().GetLocalizedTypeName(plural);
      }
      // Without a structure-item browsable, a fixed text is used, plural or singular according to
      // the flag.
      return new MultiLanguageString((plural ? "BlockInterfaceVariables" : "BlockInterfaceVariable"));
    }

    MultiLanguageString IBrowsableTypeInfo.GetLocalizedAttributeName(String attributeName)
    {
      IBrowsable browsable = GetBrowsableMember(m_Member);
      if(browsable != null)
      {
        return browsable.GetBrowsableType().GetLocalizedAttributeName(attributeName);
      }
      return null;
    }

    ImageResource IBrowsableTypeInfo.GetIcon()
    {
      IBrowsable browsable = GetBrowsableMember(m_Member);
      if(browsable != null)
      {
        return browsable.GetBrowsableType().GetIcon();
      }
      return null;
    }

    #endregion IBrowsableTypeInfo Members

    #region IServiceProvider Members

    /// <summary>
    /// Answers with the working context provider, with this instance for IBrowsable and
    /// IPropertyContainer, and with the block of the member's view for ICoreObject, and asks the
    /// member for every other type; the checks run in that order.
    /// </summary>
    public virtual object GetService(Type serviceType)
    {
      if(serviceType == typeof(IWorkingContextProvider))
      {
        return m_WorkingContextProvider;
      }
      if(serviceType == typeof(IBrowsable))
      {
        return this;
      }
      if(serviceType == typeof(IPropertyContainer))
      {
        return this;
      }
      if(serviceType == typeof(ICoreObject))
      {
        return m_Member.MemberView.Block;
      }
      
      return m_Member.GetService(serviceType);
    }

    #endregion IServiceProvider Members

    #region IPropertyContainer Members

    IPropertyAdapter IPropertyContainer.this[String name]
    {
      get
      {
        // Requests for "Name" are redirected to the block interface service's name property in the
        // member's container.
        if(name == PropertyName)
        {
          return m_PropertyContainer["PlcLanguages.BlockInterfaceService.Name"];
        }

        // We use an empty IPropertyAdapter in scenarios where the base object supports editing, but the properties don't support editing
        // This is done, because we currently don't cover this scenario in the component, but instead give the user exactly the hard true/false decision.
        // In case of an empty IPropertyAdapter we pretend that the value is editable.
        // This way we can also prevent an ArgumentOutOfRangeException which is done in the PropertyContainer class if the properties were disposed

        if(m_PropertyContainer.Properties.Contains(name)==false && 
           PropertyAdapterNames.PropertyNames.Contains(name))
        {
          return new EmptyPropertyAdapter(name);
        }

        // Names that are neither remapped nor replaced by an empty adapter are passed straight to
        // the container.
        return m_PropertyContainer[name];
      }
    }

    IList<String> IPropertyContainer.Properties
    {
      get { return m_PropertyContainer.Properties; }
    }

    event EventHandler IPropertyContainer.ObjectChanged
    {
      add
      {
        // Handlers are attached to the cached container, so they see its changes and must be
        // removed through this selection or that container.
        m_PropertyContainer.ObjectChanged += value;
      }
      remove
      {
        m_PropertyContainer.ObjectChanged -= value;
      }
    }

    #endregion IPropertyContainer Members

    #region IEquatable<IPropertyPageSelection> Members

    bool IEquatable<IPropertyPageSelection>.Equals(IPropertyPageSelection other)
    {
      // Selections of any other type, or null, give false.
      return Equals(other as MemberPropertyPageSelection);
    }

    #endregion IEquatable<IPropertyPageSelection> Members

    #region IProjectTextSelection Members

    IEnumerable<IBrowsable> IProjectTextSelection.GetProjectTextBrowsable()
    {
      return GetProjectTextBrowsable();
    }

    protected virtual IEnumerable<IBrowsable> GetProjectTextBrowsable()
    {
      // Project texts are offered only for a member with a non-internal source comment and a
      // browsable from its texts provider; otherwise the result is empty, never null.
      CoreTextAttribute attribute = m_Member.GetComments(CommentSource.Source, false);
      if(attribute == null || attribute.IsInternal)
      {
        return Enumerable.Empty<IBrowsable>();
      }

      IBrowsable projectTextBrowsable = m_Member.GetService<ITextsBrowsableProvider>()?.TryGetBrowsable(false);
      if(projectTextBrowsable != null)
      {
        return new[] { projectTextBrowsable };
      }

      return Enumerable.Empty<IBrowsable>();
    }

    #endregion IProjectTextSelection Members

    public override bool Equals(object obj)
    {
      return Equals(obj as MemberPropertyPageSelection);
    }

    protected virtual bool Equals(MemberPropertyPageSelection other)
    {
      if (other == null)
      {
        return false;
      }
      // Two selections are equal when their members are equal, whatever their working context
      // providers.
      return m_Member.Equals(other.m_Member);
    }

    public override int GetHashCode()
    {
      // Hashing the member keeps the hash consistent with Equals.
      return m_Member.GetHashCode();
    }
  }
}
