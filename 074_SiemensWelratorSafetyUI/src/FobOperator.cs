using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using IFSynchronousInterruptOrganisationBlock = global::Siemens.Welrator.Safety.Tia.FOM.Export.IFSynchronousInterruptOrganisationBlock;

namespace Siemens.Welrator.Safety.UI
{
  /// <summary>
  /// A class which provides operators for a Fob oriented Hierarchy.
  /// </summary>
  internal class FobOperator : System.IDisposable
  {
    /// <summary>
    /// Both fields are read later without null checks on m_SafetyView, so safetyView must not be
    /// null.
    /// </summary>
    private readonly IFRuntimegroup m_Runtimegroup;
    private readonly ISafetyView m_SafetyView;
    private RemoveLinkOperator m_RtgFobRemove;
    private AddLinkOperator m_RtgFobAdd;

    /// <summary>
    /// The constructor of the <see cref="FobOperator">FobOperator</see> class.
    /// </summary>
    /// <param name="safetyView">ISafetyView instance</param>
    /// <param name="runtimegroup">IFRuntimegroup instance</param>
    public FobOperator(IFRuntimegroup runtimegroup, ISafetyView safetyView)
    {
      m_Runtimegroup = runtimegroup;
      m_SafetyView = safetyView;
      // Both link operators are created here on the runtime group's core object. If the group is
      // null, they subscribe to nothing.
      EventingInit();
    }

    /// <summary>
    /// Dispose
    /// </summary>
    public void Dispose()
    {
      EventingDispose();
    }

    private void EventingInit()
    {
      // includeTrefs false on both operators: a main caller that is only a temporary reference
      // does not count as added or removed.
      m_RtgFobRemove = new RemoveLinkOperator(RtgCore,
                                              RuntimegroupInfo.RuntimegroupInfoToMainSafetyCallers,
                                              m_SafetyView.NotificationService,
                                              includeTrefs: false);
      m_RtgFobAdd = new AddLinkOperator(RtgCore, 
                                        RuntimegroupInfo.RuntimegroupInfoToMainSafetyCallers,
                                        m_SafetyView.NotificationService,
                                        includeTrefs: false);
    }

    private void EventingDispose()
    {
      // Each operator is disposed once and then cleared, so a second Dispose does nothing.
      if (m_RtgFobRemove != null)
      {
        m_RtgFobRemove.Dispose();
        m_RtgFobRemove = null;
      }
      if (m_RtgFobAdd != null)
      {
        m_RtgFobAdd.Dispose();
        m_RtgFobAdd = null;
      }
    }

    /// <summary>
    /// Gets the <see cref="RemoveLinkOperator">RemoveLinkOperator</see> instance
    /// </summary>
    public RemoveLinkOperator RemoveLinkOperator
    {
      get { return m_RtgFobRemove; }
    }

    /// <summary>
    /// Gets the <see cref="AddLinkOperator">AddLinkOperator</see> instance
    /// </summary>
    public AddLinkOperator AddLinkOperator
    {
      get { return m_RtgFobAdd; }
    }

    /// <summary>
    /// Check whether an Encapsulated Fob Core object is avalilable.
    /// </summary>
    /// <returns></returns>
    public bool FobIsAvailable()
    {
      return IsAvailable(FobCore);
    }

    /// <summary>
    /// Check whether an Encapsulated Fob Core object is avalilable.
    /// </summary>
    /// <param name="co">Core object</param>
    /// <returns></returns>
    private bool IsAvailable(ICoreObject co)
    {
      if (co == null)
      {
        return false;
      }
      // A temporary reference counts as unavailable because it is not backed by a traced object.
      if (co.IsTRef)
      {
        //Here just the temporary reference (TREF) is connected without any tracing.
        return false;
      }
      return true;
    }

    /// <summary>
    /// Gets the Fob core object.
    /// </summary>
    public ICoreObject FobCore
    {
      get
      {
        if (m_Runtimegroup == null)
        {
          return null;
        }
        // Without a safety main caller there is no Fob; this returns null instead of reading the
        // missing caller.
        if (!m_Runtimegroup.MainBlocks.HasSafetyMainCaller)
        {
          return null;
        }

        return m_Runtimegroup.MainBlocks.SafetyMainCaller.ExtractEncapsulatedCoreObject() as ICoreObject;
      }
    }

    /// <summary>
    /// Gets the Fob core object
    /// </summary>
    private ICoreObject RtgCore
    {
      get
      {
        if (m_Runtimegroup == null)
        {
          return null;
        }
        return m_Runtimegroup.ExtractEncapsulatedCoreObject();
      }
    }

    /// <summary>
    /// Gets the Cid core object.
    /// </summary>
    public ICoreObject CidCore
    {
      get
      {
        ICoreObject cid = FobCore;
        if (cid == null)
        {
          return null;
        }
        {
          // The cyclic interrupt block type is tried first, then the synchronous one. A Fob of any
          // other type yields null.
          if (m_SafetyView.FailsafeCoreObjectFactory.TryCreate(cid, out IFCyclicInterruptOrganisationBlock cassette))
          {
            return cassette.EventData.ExtractEncapsulatedCoreObject() as ICoreObject;
          }
        }
        {
          if (m_SafetyView.FailsafeCoreObjectFactory.TryCreate(cid, out IFSynchronousInterruptOrganisationBlock cassette))
          {
            return cassette.EventData.ExtractEncapsulatedCoreObject() as ICoreObject;
          }
        }
        return null;
      }
    }
  }
}
