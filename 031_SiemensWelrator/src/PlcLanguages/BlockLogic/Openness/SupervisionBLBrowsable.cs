/*
 * Exposes a supervision, together with its controller target, as a browsable object with a common
 * object id. Browsing answers only the "Parent" relation, which yields the controller target. The
 * written id is the supervision's text list id, and resolution starts from the controller target,
 * whose context also supplies the working context. Type information comes from a separate class
 * that returns fixed strings.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.CommonObjectIdService;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness {
  class SupervisionBLMO : IBrowsable, IServiceProvider, ICommonObjectIdSupport, IWorkingContextProvider {
    public SupervisionBLMO(IBlockTypeSupervision supervision, ICoreObject controllerTarget) {
      m_Supervision = supervision;
      m_ControllerTarget = controllerTarget;
    }

    public bool IsDeleted {
      get { return false; }
    }

    public bool IsLink {
      get { return false; }
    }

    /// <summary>
    /// GetRelatedObjects looks only at the first entry of the relation-name array.
    /// </summary>
    public bool SupportsMultiRelationQuery {
      get { return true; }
    }

    /// <summary>
    /// A new type-info object is created on every call.
    /// </summary>
    public IBrowsableTypeInfo GetBrowsableType() {
      return new SupervisionBLMOBrowsableTypeInfo();
    }

    public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior) {
      if (relationNames == null) { throw new ArgumentNullException("relationNames"); }

      // The comparison is exact and case-sensitive; an empty array or any other first name returns
      // null rather than an empty collection, and for {"Parent", "X"} only the parent is returned.
      if (relationNames.Length >= 1 && relationNames[0] == "Parent") {
        BrowsableCollection result = new BrowsableCollection(collectionBehavior);
        // The controller target must itself implement IBrowsable, because the cast is direct.
        result.Add((IBrowsable)m_ControllerTarget);
        return result;
      }

      return null;
    }

    public object GetService(Type serviceType) {
      if (serviceType == null) { throw new ArgumentNullException("serviceType"); }
      // Types are compared exactly, so asking for IServiceProvider, for example, returns null even
      // though this class implements it.
      if (serviceType == typeof(IBrowsable) || serviceType == typeof(IWorkingContextProvider)
          || serviceType == typeof(ICommonObjectIdSupport))
      {
        return this;
      }
      else {
        return null;
      }
    }

    public string ResolverDlcId {
      get { return s_ResolverId; }
    }

    public object WriteId(object commonObject, CommonObjectIdFormat format, ICommonObjectIdWriter writer) {
      if (writer == null) { throw new ArgumentNullException("writer"); }

      // The id is the text list id as a string, and resolution begins at the returned controller
      // target.
      writer.WriteString(m_Supervision.Sd8TextlistId.ToString());
      return m_ControllerTarget;
    }

    #region IWorkingContextProvider Members

    IWorkingContext IWorkingContextProvider.WorkingContext {
      get {
        // The controller target's context must be an IDlc, because the cast is direct.
        return ((IDlc)m_ControllerTarget.Context).WorkingContext;
      }
    }

    #endregion

    private IBlockTypeSupervision m_Supervision;
    private ICoreObject m_ControllerTarget;

    private const string s_ResolverId = "Siemens.Simatic.PlcLanguages.BlockLogic.Openness.SupervisionBLMO";

  }

  /// <summary>
  /// Supplies fixed type information for the supervision object; here GetBaseTypes returns null
  /// rather than an empty array.
  /// </summary>
  class SupervisionBLMOBrowsableTypeInfo : IBrowsableTypeInfo {
    public string TypeName {
      get { return m_TypeName; }
    }
    public IBrowsableTypeInfo[] GetBaseTypes() {
      return null;
    }
    public ImageResource GetIcon() {
      return null;
    }

    public MultiLanguageString GetLocalizedAttributeName(string attributeName) {
      // No localization is done; the attribute name itself is returned as the localized name.
      return attributeName;
    }

    public MultiLanguageString GetLocalizedTypeName(bool plural) {
      return new MultiLanguageString(m_TypeName);
    }

    public string GetNameOfNameAttribute() {
      return "Name";
    }

    private string m_TypeName = "PlcLanguages.BlockLogic.Openness.SupervisionBLMO";
  }

}
