/*
 * Runs block creation handling for blocks derived from instruction proxy objects when the context
 * holds a Plus F-CPU. DoCreateLibBlocksIdentity queries persistence for all objects of the proxy
 * type, walks each proxy's DerivesTo links and passes every linked object to the creation
 * handler's OnCreateBlock.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Convert.Services;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.BlockLogic.FBlockIdentityStorage;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.PostConvert
{
  /// <summary>
  /// Creates the FBlock Identity object for linked library blocks.
  /// It doesn't save the identity, because it is stored in the global library that will be
  /// sync'ed by SetGlobalLibraryUpdatedProjectTask.
  /// </summary>
  internal class UpdateLibBlocksIdentityInGlobalLibrary : BaseConvertTask<MainConvertContext>
  {
    private readonly ICoreContext m_CoreContext;
    private readonly IFBlockCreationHandler m_BlockCreationHandler;

    public UpdateLibBlocksIdentityInGlobalLibrary(ICoreContext coreContext, IFBlockCreationHandler blockCreationHandler)
    {
      m_CoreContext = coreContext;
      m_BlockCreationHandler = blockCreationHandler;
    }

    public override void Run()
    {
      if (Context.IsFCpu && Context.FCpu.TypeInformation.IsPlus)
      {
        DoCreateLibBlocksIdentity();
      }
    }

    private void DoCreateLibBlocksIdentity()
    {
      // The query has no condition besides the proxy type, so it selects every proxy of that type
      // in the persistence, not only those tied to this CPU.
      var query =
        string.Format(
          "USING Siemens.Automation.ObjectFrame SELECT proxy.OBJECTS FROM {0} proxy",
          IECPLInstructionProxyData.FullName);
      IQueryExpression queryExpression = m_CoreContext.Persistence.CreateQuery(query);

      // The using block disposes the collection after all proxies have been walked, also when
      // OnCreateBlock throws partway.
      using (ICoreObjectCollection blocks = m_CoreContext.GetCoreObjectCollection(queryExpression))
      {
        foreach (ICoreObject blockProxy in blocks)
        {
          // A proxy with no DerivesTo links adds nothing, and a proxy with several links passes
          // each linked object to the handler.
          foreach (ICoreObject plBlock in blockProxy.EnumerateLinkedObjects(IECPLInstructionProxyData.DerivesTo))
          {
            SetIdentity(plBlock);
          }
        }
      }
    }

    private void SetIdentity(ICoreObject blockCoreObject)
    {
      m_BlockCreationHandler.OnCreateBlock(blockCoreObject);
    }
  }
}
