using System;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.IPI.File.BL;
using Siemens.Welrator.Lang.IPI.File.Model;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;

namespace Siemens.Welrator.PlcLanguages.BlockInterface
{
  /// <summary>
  /// Writes common object IDs for block interface members as a version byte followed by an
  /// MSDMemberId string. CommonObjectIdResolver reads them back in the same order.
  /// </summary>
  public class CommonObjectIdInstance : IStrongCommonObjectIdSupport
  {
    /// <summary>
    /// The resolver version V13.
    /// </summary>
    private const int Version_V13 = 1;

    /// <summary>
    /// The current version of the resolver
    /// </summary>
    public const int CurrentVersion = Version_V13;

    private CommonObjectIdInstance()
    {
    }

    /// <summary>
    /// localize in BL coid structure
    /// </summary>
    public static readonly CommonObjectIdInstance Instance = new CommonObjectIdInstance();
    /// <summary>
    /// The same identifier is returned through the explicit interface property below.
    /// </summary>
    public static readonly string ResolverDlcId = "Siemens.Welrator.PlcLanguages.BlockInterface.CommonObjectIDResolver";

    string IStrongCommonObjectIdSupport.ResolverDlcId
    {
      get
      {
        return (ResolverDlcId);
      }
    }

    /// <summary>
    /// writes the raw common object ID for the ComomnObjectData.Create() into the specified
    /// ICommonObjectIdWriter
    /// </summary>
    /// <param name="commonObject">The object get the ID for.</param>
    /// <param name="writer">The writer to store the ID into.</param>
    public object WriteId(object commonObject, ICommonObjectIdWriter writer)
    {
      if (commonObject == null)
      {
        throw new ArgumentNullException("commonObject", "A valid non null object needs to be passed!");
      }

      if (writer == null)
      {
        throw new ArgumentNullException("writer", "A valid non null ICommonObjectIdWriter needs to be passed!");
      }

      // Notification proxies carry their own member ID. They return the block root, not the
      // member, so the worker can be opened.
      var proxyItem = commonObject as IBlockInterfaceNotificationChanges;

      if (proxyItem != null)
      {
        MSDMemberId memberId = proxyItem.StructureProviderId;
        writer.WriteByte(Version_V13); // local version for block interface
        writer.WriteString(memberId.ToString());
        // Here we need to return the block, because otherwise the worker cannot be opened properly
        return proxyItem.Root;
      }

      IUnifiedStructureItemBase myStructureItemBase = null;
      object resultObject = null;
      myStructureItemBase = commonObject.GetService<IStructureItem>() as IUnifiedStructureItemBase;

      if (myStructureItemBase == null)
      {
        throw new ArgumentException("Cannot get service IStructureItem from parameter", "commonObject");
      }
      // The version byte is written before any string, matching the order the resolver reads:
      // byte, then string.
      writer.WriteByte(Version_V13); // local version for block interface

      // Resolved before the ID string is written, so an uninitialized IPE instance throws here
      // with only the version byte written.
      resultObject = SwitchToTargetinstance(myStructureItemBase.BlockInterfaceItem.UnifiedMemberView.CoreObjectOfBlock);

      //First we must handle those items, that are root and not IMSDMember, I. e. WorkInstanceVar and WorkInstanceParam,
      //since those have the real root in the BlockInterfacelItem
      var nonEvaluatedProxyItem = myStructureItemBase.BlockInterfaceItem as IMemberStructureData;
      if (nonEvaluatedProxyItem != null)
      {
        writer.WriteString(nonEvaluatedProxyItem.MemberId.ToString());
      }
      else
      {
        // An empty string means the block root itself; the resolver maps it to the parent's
        // IBrowsable.
        writer.WriteString(string.Empty);
      }
      return resultObject;
    }

    /// <summary>
    /// An IpiInstance stub is replaced by its persistence instance's core object. If that object
    /// has not been created yet, this throws.
    /// </summary>
    private static object SwitchToTargetinstance(object root)
    {
      if (((ICoreObject)root).IsTypeOf(typeof(IpiInstance)))
      {
        //have to switch from stub to object instance. Stubs are IPE only
        //this has to be handled here,
        root = IpiInstanceProxy.GetBusinessLogic ((ICoreObject) root)
          .GetCoPersistenceInstance(false/*sync*/).CoreObject;

        if (root == null)
        {
          throw new InvalidOperationException("when getting a COID for an IPE Instance, provide CO needs to be called before getting COID");
        }
      }
      return root;
    }

    /// <summary>
    /// writes a relative common object ID for the ComomnObjectData.Create() into the specified
    /// ICommonObjectIdWriter. This function is used to get the raw data corresponding to the element 
    /// which is referenced by an object which is returned by the BrowseHandler.Getting to an
    /// object that is subobject of another come object.
    /// </summary>
    /// <param name="commonObject">The object get the ID for</param>
    /// <param name="writer">The writer to store the ID into.</param>
    /// <param name="baseObject">the object to calc an relative path ot get to <paramref name="commonObject"/></param>
    /// <remarks>The relative ID is not resolvable on itself</remarks>
    public object WriteRelativeId(object commonObject, ICommonObjectIdWriter writer, object baseObject)
    {
      if (commonObject == null)
      {
        throw new ArgumentNullException("commonObject", "A valid non null object needs to be passed!");
      }

      if (writer == null)
      {
        throw new ArgumentNullException("writer", "A valid non null ICommonObjectIdWriter needs to be passed!");
      }
      if (baseObject == null)
      {
        throw new ArgumentNullException("baseObject");
      }
      var structureItem = baseObject.GetService<IStructureItem>();
      if (structureItem == null)
      {
        throw new ArgumentException("Argument does not support service IStructureItem.", "baseObject");
      }
      var childItem = commonObject.GetService<IStructureItem>();
      if (childItem == null)
      {
        throw new ArgumentException("Argument does not support service IStructureItem.", "commonObject");
      }

      // A child equal to the base gets an empty relative path, which resolves to the base itself.
      if (structureItem.Equals(childItem))
      {
        writer.WriteByte(Version_V13); // local version for block interface
        writer.WriteString(string.Empty);
        return baseObject;
      }
      
      // Non-member children keep MSDMemberId.Invalid and write its string form.
      var relativePath = MSDMemberId.Invalid;
      var memberItem = ((IUnifiedStructureItemBase) childItem).BlockInterfaceItem as IMemberStructureData;
      if (memberItem != null)
      {
        // Under the structure root the member's absolute ID already serves as the relative path.
        if (structureItem is IUnifiedStructureRoot)
        {
          relativePath = memberItem.MemberId;
        }
        else
        {
          var basePath = ((IMemberStructureData) ((IUnifiedStructureItemBase) structureItem).BlockInterfaceItem).MemberId;
          var absPath = memberItem.MemberId;
          // Fails when the base is not an ancestor of the child; the message includes both paths.
          if (!absPath.TryCutBasePath(basePath, out relativePath))
          {
            throw new InvalidOperationException("Cannot calculate relative path between members that are not in a parent-child hierarchy. base: "
              + basePath.ToString() + ", commonObject: " + absPath.ToString());
          }
        }
      }
      writer.WriteByte(Version_V13); // local version for block interface
      writer.WriteString(relativePath.ToString());
      return baseObject;
    }
  }
}
