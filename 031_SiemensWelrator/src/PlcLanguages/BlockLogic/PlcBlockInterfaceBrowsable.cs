/*
 * Presents a block interface as a browsable node that sits under a parent browsable and relates
 * only back to that parent. ICoreObject requests are answered for the parent through
 * MemberBrowsableProvider.GetInterface. The working context comes from the parent's
 * IWorkingContextProvider service. The node holds no state beyond the parent reference set in the
 * constructor. Its object id is the hash of a fixed element name, and the companion type info
 * reports that same name as its name attribute.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  internal class PlcBlockInterfaceBrowsable : IBrowsable, IServiceProvider, IStrongCommonObjectIdSupport, IWorkingContextProvider
  {
    /// <summary>
    /// Fixed text; PlcBlockInterfaceBrowsableTypeInfo.GetNameOfNameAttribute returns the same
    /// string, and WriteId hashes it.
    /// </summary>
    internal string ElementName
    {
      get
      {
        return "PlcBlockInterfaceBrowsableTypeInfoMember";
      }
    }

    internal IBrowsable Parent { get; }

    internal PlcBlockInterfaceBrowsable(IBrowsable parent)
    {
      this.Parent = parent;
    }

    IBrowsableTypeInfo IBrowsable.GetBrowsableType()
    {
      return (IBrowsableTypeInfo) new PlcBlockInterfaceBrowsableTypeInfo();
    }

    IBrowsableCollection IBrowsable.GetRelatedObjects(
      string[] relationNames,
      IBrowsingFilter filter,
      IBrowsingSorter sorter,
      string[] preloadAttributes,
      BrowsableCollectionBehavior collectionBehavior)
    {
      // Any non-null array of relation names yields the same one-item collection holding Parent;
      // filter, sorter and preload attributes are not applied, and only a null array is rejected.
      return relationNames != null ? (IBrowsableCollection) new BrowsableCollection(collectionBehavior)
      {
        this.Parent
      } : throw new ArgumentNullException(nameof (relationNames));
    }

    bool IBrowsable.IsLink
    {
      get
      {
        throw new NotSupportedException();
      }
    }

    bool IBrowsable.IsDeleted
    {
      get
      {
        return false;
      }
    }

    bool IBrowsable.SupportsMultiRelationQuery
    {
      get
      {
        throw new NotSupportedException();
      }
    }

    object IServiceProvider.GetService(Type serviceType)
    {
      if (serviceType == (Type) null)
        throw new ArgumentNullException(nameof (serviceType));
      if (serviceType == typeof (ICoreObject))
        return (object) MemberBrowsableProvider.GetInterface(this.Parent);
      // Any other type is served by this object when it implements that type, otherwise the result
      // is null.
      return serviceType.IsInstanceOfType((object) this) ? (object) this : (object) null;
    }

    string IStrongCommonObjectIdSupport.ResolverDlcId
    {
      get
      {
        return typeof (MemberBrowsableProvider).ToString();
      }
    }

    object IStrongCommonObjectIdSupport.WriteId(
      object commonObject,
      ICommonObjectIdWriter writer)
    {
      if (writer == null)
        throw new ArgumentNullException(nameof (writer));
      // Only the element name hash is written to the writer; the parent is handed back as the
      // return value instead of being written.
      writer.WriteInt32(this.ElementName.GetHashCode());
      return (object) this.Parent;
    }

    object IStrongCommonObjectIdSupport.WriteRelativeId(
      object commonObject,
      ICommonObjectIdWriter writer,
      object baseObject)
    {
      throw new NotSupportedException();
    }

    IWorkingContext IWorkingContextProvider.WorkingContext
    {
      get
      {
        return DlcExtensions.GetService<IWorkingContextProvider>((object) this.Parent).WorkingContext;
      }
    }
  }
}
