/*
 * Wraps a core object so it can be browsed, queried for services, identified by a common object id
 * and used as a property, attribute and working-context source. Property, attribute and
 * working-context calls are forwarded to services fetched from the wrapped object. Browsing type
 * information is answered by the wrapper itself. Related objects come from the wrapped object's
 * links for a single relation, and both command replacement and id writing hand control back to
 * the wrapped core object.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.CommonObjectIdService;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Umac.BL;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
  internal class PlcSoftwareBrowsable : IBrowsable, IReplaceCommandObject, IServiceProvider, IBrowsableTypeInfo, ICommonObjectIdSupport, IPropertyContainer, IAttributeProvider, IWorkingContextProvider {
    internal ICoreObject CoreObject { get; private set; }
    /// <summary>
    /// Each access asks the wrapped object for the service again, so nothing is cached; the same
    /// holds for the two properties below.
    /// </summary>
    private IPropertyContainer ExternalPropertyContainer { get { return CoreObject.GetService<IPropertyContainer>(); } }
    private IAttributeProvider AttributeProvider { get { return CoreObject.GetService<IAttributeProvider>(); } }
    private IWorkingContextProvider WorkingContextProvider { get { return CoreObject.GetService<IWorkingContextProvider>(); } }

    internal PlcSoftwareBrowsable(ICoreObject coreObject) {
      CoreObject = coreObject;
    }

    /// <summary>
    /// The wrapper is its own type info, so the IBrowsableTypeInfo members further down describe
    /// this object.
    /// </summary>
    IBrowsableTypeInfo IBrowsable.GetBrowsableType() {
      return this;
    }

    IBrowsableCollection IBrowsable.GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior) {
      if (relationNames == null)
        throw new ArgumentNullException("relationNames");
      // Exactly one relation name is accepted; a null array gives ArgumentNullException, and an
      // empty or longer array gives NotSupportedException.
      if (relationNames.Length != 1)
        throw new NotSupportedException("Does not support any number of relation names apart from 1.");

      List<IBrowsable> browsableCollection = new List<IBrowsable>();

      BrowsableCollection result = new BrowsableCollection(browsableCollection, sorter, filter, collectionBehavior);

      // Linked objects are requested sorted by UId, and the collection is disposed once the loop
      // ends; each linked core object must itself implement IBrowsable, because the cast is
      // direct.
      using (ICoreObjectCollection objects = CoreObject.GetLinkedObjects(relationNames[0], GetLinkedObjectsFlags.SortByUId))
        foreach (ICoreObject co in objects)
          result.Add((IBrowsable)co);

      return result;
    }

    /// <summary>
    /// An object whose deletion is still in progress already counts as deleted.
    /// </summary>
    bool IBrowsable.IsDeleted { get { return CoreObject.IsDeleted || CoreObject.IsDeleting; } }

    bool IBrowsable.IsLink { get { return false; } }

    bool IBrowsable.SupportsMultiRelationQuery { get { return false; } }

    /// <summary>
    /// Lookup order matters: any interface this wrapper implements returns the wrapper, so asking
    /// for IPropertyContainer yields this object rather than the core object's container; only
    /// ICoreObject and S7ControllerTargetData return the wrapped object, and everything else
    /// returns null.
    /// </summary>
    object IServiceProvider.GetService(Type serviceType) {
      if (serviceType == null) { throw new ArgumentNullException("serviceType"); }
      if (serviceType.IsInstanceOfType(this)) { return this; }
      if (serviceType == typeof(ICoreObject) || serviceType == typeof(S7ControllerTargetData)) {
        return CoreObject;
      }
      return null;
    }

    /// <summary>
    /// An empty array, not null, signals that there are no base types.
    /// </summary>
    IBrowsableTypeInfo[] IBrowsableTypeInfo.GetBaseTypes() {
      return new IBrowsableTypeInfo[] { };
    }

    ImageResource IBrowsableTypeInfo.GetIcon() {
      return null;
    }

    MultiLanguageString IBrowsableTypeInfo.GetLocalizedAttributeName(string attributeName) {
      throw new NotSupportedException("Not required by EOM-BLMO!");
    }

    MultiLanguageString IBrowsableTypeInfo.GetLocalizedTypeName(bool plural) {
      throw new NotSupportedException("Not required by EOM-BLMO!");
    }

    /// <summary>
    /// The reported name attribute is a fully qualified identifier, not a short name such as
    /// "Name".
    /// </summary>
    string IBrowsableTypeInfo.GetNameOfNameAttribute() {
      return "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";
    }

    string IBrowsableTypeInfo.TypeName {
      get {
        return "Siemens.Simatic.PlcLanguages.BlockLogic.Openness.PlcSoftwareBrowsable";
      }
    }

    /// <summary>
    /// Only the runtime type's full name is written, so renaming or moving this class changes every
    /// id it produces; the returned core object is where resolution starts.
    /// </summary>
    object ICommonObjectIdSupport.WriteId(object commonObject, CommonObjectIdFormat format, ICommonObjectIdWriter writer) {
      if (writer == null) { throw new ArgumentNullException("writer"); }
      // there is exactly one PlcSoftware instance per controller target, thus the type name suffices to uniquely identify this BLMO
      // this code may no longer work if the controller target is not the only parent of PlcSoftware, but this situation does not occur anywhere yet
      writer.WriteString(this.GetType().FullName);

      // BLMO resolution will start from this object (which is a ControllerTargetU)
      return CoreObject;
    }

    /// <summary>
    /// Names the resolver that is paired with the ids written by WriteId.
    /// </summary>
    string ICommonObjectIdSupport.ResolverDlcId {
      get { return "Siemens.Simatic.PlcLanguages.BlockLogic.Openness.PlcSoftwareNavigationExtensionProvider"; }
    }

    /// <summary>
    /// Equals is not overridden here, so this is reference equality: a command aimed at this
    /// wrapper is redirected to the core object, passed on through the core object's own replacer
    /// when it has one, and any other command object comes back unchanged.
    /// </summary>
    object IReplaceCommandObject.ReplaceCommandObject(object originalCommandObject, string commandId, Siemens.Automation.Basics.NameObjectCollection arguments) {
      // When there is only one PlcSoftware object, we allow commands on our BLMO instead of ControllerTargetU
      if (Equals(originalCommandObject)) {
        var replaceCommandObject = CoreObject.GetService<IReplaceCommandObject>();
        if (replaceCommandObject == null) { return CoreObject; }
        else { return replaceCommandObject.ReplaceCommandObject(CoreObject, commandId, arguments); }
      }
      else {
        return originalCommandObject;
      }
    }

    /// <summary>
    /// Indexed property lookup is the only IPropertyContainer member that works; it goes to the
    /// core object's container.
    /// </summary>
    IPropertyAdapter IPropertyContainer.this[string name] {
      get { return ExternalPropertyContainer[name]; }
    }

    /// <summary>
    /// Change notification is not offered, so subscribing or unsubscribing throws.
    /// </summary>
    event EventHandler IPropertyContainer.ObjectChanged {
      add { throw new NotSupportedException(); }
      remove { throw new NotSupportedException(); }
    }

    /// <summary>
    /// The property names cannot be listed; callers must look properties up by name.
    /// </summary>
    System.Collections.Generic.IList<string> IPropertyContainer.Properties {
      get { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Attribute queries, single or all, are answered by the core object's attribute provider.
    /// </summary>
    Siemens.Automation.Openness.ObjectModel.IAttribute IAttributeProvider.GetAttribute(string name, IAttributeProviderSupport support) {
      return AttributeProvider.GetAttribute(name, support);
    }

    System.Collections.Generic.IEnumerable<Siemens.Automation.Openness.ObjectModel.IAttribute> IAttributeProvider.GetAttributes(IAttributeProviderSupport support) {
      return AttributeProvider.GetAttributes(support);
    }

    #region IWorkingContextProvider Members

    /// <summary>
    /// The working context is the wrapped object's one.
    /// </summary>
    IWorkingContext IWorkingContextProvider.WorkingContext {
      get { return WorkingContextProvider.WorkingContext; }
    }

    #endregion
  }
}
