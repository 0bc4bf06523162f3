using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service.Eventing;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventSources
{
  /// <summary>
  /// This event source informs about the changes of NVTs for the specified ControllerTarget.
  /// </summary>
  internal class FailsafeNvtEventSource : IFailsafePlcSpecificEventSourcePlugin
  {
    #region IFailsafePlcSpecificEventSourcePlugin implementation

    /// <summary>
    /// Gets the unique identifier.
    /// </summary>
    /// <value>
    /// The unique identifier.
    /// </value>
    public string UniqueIdentifier => "FailsafeNvtEventSource_" + (ControllerTarget == null ? "" : ControllerTarget.Id.ToString());

    /// <summary>
    /// Occurs when the object has changed.
    /// </summary>
    public event EventHandler<FailsafeChangeEventArgs> ObjectChanged;

    #endregion

    #region Construction

    /// <summary>
    /// Initializes a new instance of the <see cref="FailsafeNvtEventSource" /> class.
    /// </summary>
    /// <param name="namedValueTypesServiceFactory">The named value types service factory.</param>
    /// <param name="controllerTarget">The controller target.</param>
    public FailsafeNvtEventSource(INamedValueTypesServiceFactory namedValueTypesServiceFactory, ICoreObject controllerTarget)
    {
      m_NamedValueTypesServiceFactory = namedValueTypesServiceFactory;
      ControllerTarget = controllerTarget ?? throw new ArgumentNullException("controllerTarget");
    }

    #endregion

    #region VelvoTroSpecificFailsafeEventSource implementation

    private bool m_Active;

    /// <summary>
    /// Gets the controller target.
    /// </summary>
    public ICoreObject ControllerTarget { get; }

    #endregion

    #region IFailsafeEventSourcePlugin implementation

    /// <summary>
    /// Removes all event listeners.
    /// </summary>
    public void Deactivate()
    {
      if (m_Active)
      {
        UnsubscribeNvtChanges();
        m_Active = false;
      }
    }

    /// <summary>
    /// Subscribes all event listeners.
    /// </summary>
    public void Activate()
    {
      if (!m_Active)
      {
        SubscribeNvtChanges();
        m_Active = true;
      }
    }

    #endregion

    #region NamedValueTypes-Events

    protected void SubscribeNvtChanges()
    {
      // There can be more than one S7-1500S Controller in one TIA project, so every FailsafeNvtEventSource
      // can have another ControllerTarget.
      var splSwTarget = s_DomainEntityAccess.GetSplSwTarget(ControllerTarget);

      m_Cookie = m_NamedValueTypesServiceFactory.CreateCookie(splSwTarget);
      if (m_Cookie != null)
      {
        m_NamedValueTypesService = m_Cookie.Register();

        // register NamedValueTypeEvents
        m_NamedValueTypesService.NamedValueTypesEventing.ChangeEvent += NamedValueTypesEventing_ChangeEvent;
      }
    }

    protected void UnsubscribeNvtChanges()
    {
      // unregister NamedValueTypeEvents
      if (m_Cookie != null)
      {
        m_NamedValueTypesService.NamedValueTypesEventing.ChangeEvent -= NamedValueTypesEventing_ChangeEvent;
        m_Cookie.Unregister();
        m_Cookie = null;
        m_NamedValueTypesService = null;
      }
    }

    private void NamedValueTypesEventing_ChangeEvent(object sender, ChangedNamedValueTypesEventArgs e)
    {
      if (e.Reason != ChangeReason.NvtCompile)
      {
        e.ChangeInfosForNamedValueTypes
          .Select(t => t.NamedValueType).Distinct()
          .ForEach(nvt =>
          {
            var nvtChangedObject = new NvtChangedObject(nvt, ControllerTarget.Id.ToString());
            ObjectChanged?.Invoke(this, new FailsafeNvtChangedEventArgs(nvtChangedObject, e));
          });
      }
    }

    #endregion
  
    #region private members

    private readonly INamedValueTypesServiceFactory m_NamedValueTypesServiceFactory;
    private INamedValueTypesServiceCookie m_Cookie;
    private INamedValueTypesService m_NamedValueTypesService;

    private static readonly IDomainEntityAccess s_DomainEntityAccess = DomainEntityAccess.Instance;

    #endregion
  }
}
