/*
 * Builds an IIdentManagerContextInternal from a core object. An ident container gets its client
 * context from ClientContextHandling, and any other object is wrapped in a new block-type
 * IdentManagerContext. From that client context the method derives block info, target info, a unit
 * service provider and a debug string. These are passed, together with the original core object as
 * identManagerRoot, to IdentManagerContextInternal.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Target;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Target.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Unit;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Unit.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Context
{
  /// <summary>
  /// Creates instances of <see cref="IIdentManagerContextInternal"/>  .
  /// </summary>
  /// <remarks> Main entry point for all IM client into creation and access of IIdentManagerContextInternal objects.</remarks>
  /// <remarks> This implementation is NOT thread safe.</remarks>
  internal class IdentManagerContextInternalFactory : IIdentManagerContextInternalFactory
  {
    #region IIdentManagerContextInternalFactory Members

    /// <summary>
    /// Gets the ic client context.
    /// </summary>
    /// <param name="coreObject">The ic client context.</param>
    /// <returns>IIdentManagerContextInternal</returns>
    public IIdentManagerContextInternal GetIdentManagerContextInternal_FromCoreObject(ICoreObject coreObject)
    {
      IIdentManagerContext content_ClientContext;
      // Objects whose type is not IdentContainerData are treated as the block context themselves,
      // using a directly constructed IdentManagerContext.
      if (!coreObject.GetObjectType().IsTypeOf(IdentContainerData.FullName))
      {
        content_ClientContext = new IdentManagerContext(null, coreObject, IdentManagerContextType.Block, false, false, false, true);
      }
      else
      {
        content_ClientContext = ClientContextHandling.GetClientContext_ForIdentContainer(coreObject, coreObject.GetWorkingContext());
      }

      var theBlockObjectType = coreObject.GetObjectType();
      // This reads the root object's type rather than the context object's. The result is true
      // only when the type id equals CodeBlockData's or OnlineCodeBlockData's, and it is passed on
      // as hasLStack.
      var blockIsOnline =     (theBlockObjectType.Id == CodeBlockData. TypeId)
                           || (theBlockObjectType.Id == OnlineCodeBlockData. TypeId);
      // Block info exists only when the context object is a block, and BlockInfo.Null is used
      // otherwise. It carries the context's online-or-transient flag.
      var blockInfo = content_ClientContext.ContextObject_IsABlock
                        ? new BlockInfo(content_ClientContext.ContextObject,
                                        onlineOrTransient: content_ClientContext.IsOnlineOrTransient,
                                        hasLStack: blockIsOnline)
                        : BlockInfo.Null;

      // The target is taken from the client context's object, not from the root core object.
      var targetInfo = TargetInfoUsingObjectFrame.FromTarget_NullForNull (content_ClientContext.ContextObject.GetTarget ());
      var unitServiceProvider = new ImUnitServiceProvider(content_ClientContext);
      var internalDebugInfo = GenerateInternalDebugInfo(coreObject, content_ClientContext);

      return new IdentManagerContextInternal(
        context: content_ClientContext,
        identManagerRoot: coreObject,
        ti:  targetInfo,
        bi: blockInfo,
        unitServiceProvider: unitServiceProvider,
        internalDebugInfo:  internalDebugInfo);
    }

    private static string GenerateInternalDebugInfo(ICoreObject coreObject, 
                                                    IIdentManagerContext clientContext)
    {
      var roObject_NoException =  coreObject;

      // Only the characters after the first four of the hash text are kept. For example, hash code
      // 123456789 gives "56789", while a short text such as "-42" stays whole.
      var coreHashCodeAsText = roObject_NoException.GetHashCode().ToString ();
      if ( coreHashCodeAsText.Length > 4)
      {
        coreHashCodeAsText = coreHashCodeAsText.Substring(4);
      }

      var coreObjectTypeName = roObject_NoException.GetObjectType().Name;

      // Produces text of the form Name=[context object name]/Root=[root type name|hc=56789], used
      // as the context's internal debug info.
      return "Name=" +"[" + clientContext.ContextObject.GetName() + "]" + "/" + 
       "Root=" +"[" + coreObjectTypeName + "|" + "hc=" + coreHashCodeAsText + "]";
    }

    #endregion
  }
}
