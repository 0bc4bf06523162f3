/*
 * Adds failsafe-specific checks to the comparison framework for program-block folders, individual
 * blocks, data types and documents. The matching and equality hooks store the left and right roots
 * and map a left object to the right side's program folder. ContainerEquals then runs a full
 * failsafe comparison on that folder. The block, document and data-type hooks each build a
 * compare-information object through the registered factory and pass it to the failsafe compare
 * service's FullCompare. They then copy its Status and safety details text into the caller's
 * result. Document and data-type wrappers are cached per compare entity, so repeated comparisons
 * and checksum queries within one matching run reuse them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Siemens.Welrator.Safety.Interface;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices.Compare.Core;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices.Search;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Automation.DomainObject;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.HwConfiguration.Online;
using Siemens.Welrator.HwConfiguration.Online.Model;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.HardwareService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FailsafeCompareService;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
using Siemens.Welrator.PlcLanguages.BlockLogic.Attributes;
using Siemens.Welrator.Safety.Interface.FOM.Service;
using Siemens.Welrator.HwConfiguration.Basics.OnlineMapping;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Automation.ObjectFrame.Basics;
using Siemens.Welrator.Lang.Compare.DOLExternal;
using System.ComponentModel.Design;
using Siemens.Automation.CommonServices.Compare.CompareServices.Entities;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Safety.Interface.FOM.Deletion;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;

namespace Siemens.Welrator.Safety.Tia.Compare
{
   /// <summary>
   /// ClientIdentifier reports this extension as "Safety". The matching, equality, block-hook and
   /// extension members all share the two roots and the entity cache.
   /// </summary>
   internal class FailsafeCompare : AbstractDlc, IEquality, IIECPLCompareHook, IServiceProvider, IMatching, IFolderUtilities, ISplCompareExtension<ISplCoreObjectCompareEntity>, ISplCompareExtensionIdentifier, ISplCompareExtension<ISplDocumentCompareEntity>
   {
      /// <summary>
      /// IEquality.IsResponsible matches this against the browsable type name, so only folders of
      /// this exact type are claimed for container comparison.
      /// </summary>
      private const String ProgramBlocksFolder = "Siemens.Automation.DomainModel.FolderData.ProgramBlocksFolder";
      /// <summary>
      /// Set by MatchingInitialize. A null or deleted argument leaves the previous value in place.
      /// DocumentCompare uses this as the left CPU source, and TryGetDetailedValue uses it as a
      /// fallback.
      /// </summary>
      ICoreObject m_RootLeft;
      /// <summary>
      /// Set by MatchingInitialize. Right ids are looked up in its context, and GetRightMatch
      /// derives the right program folder from its target.
      /// </summary>
      ICoreObject m_RootRight;

      /// <summary>
      /// Return the requested service object
      /// </summary>
      /// <param name="serviceType">Type which indicates the requested service</param>
      /// <returns>Instance of the requested service or <value>null</value> if the requested service is not provided by this object</returns>
      object IServiceProvider.GetService(Type serviceType)
      {
         // Both requested interfaces are served by this same instance; any other service type
         // yields null.
         if ((serviceType == typeof(IMatching)) || (serviceType == typeof(IEquality)))
            return this;
         return null;
      }

      /// <summary>
      /// Turns an id produced by GetRightMatch back into an object in the right root's context, so
      /// a right root must already have been set by Initialize.
      /// </summary>
      IBrowsable IMatching.GetRightBrowsable(Object rightObjectId)
      {
         if (rightObjectId == null)
            return null;

         ObjectId objectId = (ObjectId)rightObjectId;
         if (rightObjectId.GetType() != typeof(ObjectId))
            return null;
         
         return this.m_RootRight.Context.LookupInstance(objectId) as IBrowsable;
      }

      /// <summary>
      /// The left object's identity is not used to pick the match. Any live left object maps to the
      /// single program folder of the right root's target.
      /// </summary>
      NameObjectIdPair IMatching.GetRightMatch(IBrowsable left)
      {
         NameObjectIdPair result = default(NameObjectIdPair);

         // A null or deleted left, or no right root, returns NameObjectIdPair.Null. A right root
         // without a target instead falls through and returns default(NameObjectIdPair).
         if ((left == null) || HasDeletedStatus(left) || (this.m_RootRight == null))
            return NameObjectIdPair.Null;

         ICoreObject rightTarget = this.m_RootRight.GetTarget();

         if (rightTarget != null)
         {
            ICoreObject right;

            // Online controller targets get their program folder from the failsafe online service.
            // Every other target asks the folder service for the folder that holds code blocks.
            if ((rightTarget.GetObjectType().IsTypeOf(typeof(S7ControllerOnlineTargetData))))
            {
               right = Resolve<IFOnlineDlc>().GetOrCreateFailsafeOnlineService(rightTarget).GetOnlineProgramFolder(rightTarget);
            }
            else
            {
               right = Resolve<IFolderService>(rightTarget).GetAppropriateFolder(rightTarget, rightTarget.Context.Meta.GetObjectType(CodeBlockData.TypeId), false);
            }

            result = new NameObjectIdPair(right.GetName(), right.Id);
         }

         return result;
      }

      IEnumerable<NameObjectIdPair> IMatching.GetUnmatchedRights(IBrowsable right)
      {
         // No unmatched right objects are reported.
         return null;
      }

      /* ========================================================================================== */
      // IMatching
      void IMatching.Initialize(IBrowsable left, IBrowsable right, string filterId, string strategy)
      {
         MatchingInitialize(left, right, filterId, strategy);
      }

      /// <summary>
      /// Clearing the cache first keeps document and data-type wrappers from an earlier comparison
      /// from being reused against new roots.
      /// </summary>
      protected virtual void MatchingInitialize(IBrowsable left, IBrowsable right, string filterId, string strategy)
      {
         this.m_EntityCompareObjectCache.Clear();

         if (right != null && !HasDeletedStatus(right))
         {
            this.m_RootRight = right as ICoreObject;
         }

         if (left != null && !HasDeletedStatus(left))
         {
            this.m_RootLeft = left as ICoreObject;
         }
      }


      bool IMatching.IsResponsible(IBrowsable right)
      {
         // Every right object is claimed; filtering happens on the left side in
         // IEquality.IsResponsible.
         return true;
      }

      /* ========================================================================================== */

      protected override void OnPostAttach()
      {
         // Each service registered here is what a later Resolve call in this class obtains. The
         // compare-information factory is bound to its concrete class, and the others to named
         // services.
         this.Register<IFolderService>(Dlcs.FolderService);
         this.Register<IFailsafeCompareService>(Dlcs.FailsafeCompareService);
         this.Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
         this.Register<ICompareInformationFactory, CompareInformationFactory>();
         this.Register<Interfaces.IClassifier>(Dlcs.FailsafeClassifierService);
      }

      /* ========================================================================================== */
      // IEquality
      IBrowsableCollection IEquality.GetProperties(IBrowsable left, IBrowsable right)
      {
         // Container comparison uses no property-level criteria, so an empty collection is
         // returned.
         return new BrowsableCollection();
      }

      CompareResults IEquality.ContainerEquals(IBrowsable left, object rightId, out bool needSubTreeComparison, out bool needCombinedContainerLeafState, out MultiLanguageString detailsText)
      {
         return IEqualityContainerEquals(left, rightId, out needSubTreeComparison, out needCombinedContainerLeafState, out detailsText);
      }

      /// <summary>
      /// needSubTreeComparison stays true on every path, so children such as blocks in the folder
      /// are still compared one by one after this container result.
      /// </summary>
      protected virtual CompareResults IEqualityContainerEquals(IBrowsable left, object rightId, out bool needSubTreeComparison, out bool needCombinedContainerLeafState, out MultiLanguageString detailsText)
      {
         // Default is to have a sub-tree comparison (e.g. for blocks stored in folders)
         needSubTreeComparison = true;
         needCombinedContainerLeafState = false;
         detailsText = new MultiLanguageString(String.Empty);

         object matchedRightId = rightId;

         // get right object if not given
         if (rightId == null)
         {
            NameObjectIdPair nameObjectIdPair = ((IMatching)this).GetRightMatch(left);
            matchedRightId = nameObjectIdPair.ObjectId;
         }

         ICoreObject pRight = null;
         if (null != this.m_RootRight)
         {
            // In a testing environment the result is NotEqual without any lookup or failsafe
            // comparison.
            if (m_RootRight.Context.EnvironmentType == EnvironmentType.Testing)
            {
               return CompareResults.NotEqual; 
            }
            pRight = m_RootRight.Context.LookupInstance((ObjectId)matchedRightId);
         }

         // Only the right wrapper decides the outcome. If the right object cannot be wrapped as a
         // program folder, or no right root exists so pRight stays null, the result is NotEqual.
         this.FailsafeObjectFactory.TryCreate((ICoreObject)left, out IProgramFolder pLeftProgramFolder);
         this.FailsafeObjectFactory.TryCreate(pRight, out IProgramFolder pRightProgramFolder);

         if (pRightProgramFolder != null)
         {
            // The compare information is built from the left object, the matched id and the right
            // root. FullCompare then fills in Status and SafetyDetailstext, which decide the
            // returned result.
            ICompareInformation<ICpuBase> aCompareInformation = Resolve<ICompareInformationFactory>().CreateFolderCompareInformation((ICoreObject)left, matchedRightId, this.m_RootRight, new MultiLanguageString(String.Empty));

            Resolve<IFailsafeCompareService>((ICoreObject)left).FullCompare(aCompareInformation);

            detailsText = aCompareInformation.SafetyDetailstext;

            if (!aCompareInformation.Status)
            {
               return CompareResults.NotEqual;
            }
            else
            {
               // The "Offline /Online comparison" tool triggers both IEquality and IIECPLCompareHook. 
               // So "IFailsafeCompareService.FullCompare" is required to complete the comparison service.
               // If both of (IEquality and IIECPLCompareHook) determine the compare result, 
               // CompareResults.EqualPartially is returned. So the "Offline /Online comparison" tool can handle each comparison results 
               // but other comparison tool doesn't.
               // The others can handle CompareResults.EqualPartially results but "Offline /Online comparison" tool can't.
               return CompareResults.Equal;
            }
         }
         else
         {
            return CompareResults.NotEqual;
         }

      }



      // IEquality
      Dictionary<string, EqualityCriteriaGroup> IEquality.GetCriteria(IBrowsable leftRoot, IBrowsable rightRoot)
      {
         // No equality criteria groups are offered.
         return new Dictionary<string, EqualityCriteriaGroup>();
      }

      // IEquality
      void IEquality.Initialize(IBrowsable leftRoot, IBrowsable rightRoot, string myString, IEnumerable<string> equalityCriteria)
      {

      }

      // IEquality
      bool  IEquality.IsResponsible(IBrowsable left)
      {
         // A folder is claimed only when its type name equals ProgramBlocksFolder and the
         // classifier places its target in the failsafe domain.
         if (left == null)
            throw new ArgumentNullException("left");

         IBrowsableTypeInfo leftType = left.GetBrowsableType();
         if (leftType != null && IsFailsafe((ICoreObject)left))
         {
            if (leftType.TypeName == ProgramBlocksFolder && true == IsFailsafe((ICoreObject)left))
               return true;
         }

         return false;
      }

      // IEquality
      CompareResults IEquality.LeafEquals(IBrowsable left, object rightObject, out MultiLanguageString detailsText)
      {
         // Leaf comparison through IEquality always reports NotEqual with no details. Block leaves
         // get their safety result from IIECPLCompareHook.LeafEquals below.
         detailsText = null;

         return CompareResults.NotEqual;
      }


      void IIECPLCompareHook.LeafEquals(IIECPLCompareResult compareResult)
      {
         IIECPLCompareHookLeafEquals(compareResult);
      }

      /// <summary>
      /// Virtual so a subclass can replace the block hook. The second object must be an offline
      /// block; an online block throws ArgumentException.
      /// </summary>
      protected virtual void IIECPLCompareHookLeafEquals(IIECPLCompareResult compareResult)
      {
         if (compareResult == null)
            throw new ArgumentNullException(nameof(compareResult));

         if (IsOnlineBlock(compareResult.CoreObject2))
            throw new ArgumentException("Called for an online block!");


         // just calculate CC 
         ICompareInformation<IOfflineBlockBase> aCompareInformation = Resolve<ICompareInformationFactory>().CreateBlockCompareInformation(compareResult.CoreObject1, compareResult.CoreObject2, compareResult.DetailsTexts[ClientId.RightClient]);

         GetFailsafeCompareService(compareResult.CoreObject1).FullCompare(aCompareInformation);

         compareResult.Results[ComparedProperty.LeafBlockEquals] = aCompareInformation.Status;
         compareResult.DetailsTexts[ClientId.LeftClient] = aCompareInformation.SafetyDetailstext;

      }

      #region IFolderUtilities
      /// <summary>
      /// Returns null when this hook has no opinion. For the five failsafe-related folder subtypes
      /// it decides by domain. For example, "FailsafeBlocks" under a parent whose target is not in
      /// the failsafe domain yields false. Any other subtype yields null.
      /// </summary>
      public bool? CanCreateFolder(ICoreObject folderParent, String folderSubTypeIdentifier)
      {
         //exe scenario
         if (folderParent == null)
         {
            return null;
         }

         //Whether user right clicks in the Program blocks folder or a failsafe folder
         if (new[]{ FailsafeProgramFolderType.ProgramBlocks.ToString(),
                    FailsafeProgramFolderType.FailsafeBlocks.ToString(),
                    FailsafeProgramFolderType.FailsafeDataBlocks.ToString(),
                    FailsafeProgramFolderType.FailsafeDataTypes.ToString(),
                    FailsafeProgramFolderType.FailsafeRoutines.ToString() }.Contains(folderSubTypeIdentifier))
            return IsFailsafe(folderParent);


         return null;
      }

      /// <summary>
      /// Classification is done on the object's target, not on the object itself. A null object or
      /// an object without a target counts as not failsafe.
      /// </summary>
      private bool IsFailsafe(ICoreObject pCoreObject)
      {
         if (pCoreObject?.GetTarget() != null &&
               Resolve<Interfaces.IClassifier>(pCoreObject.GetTarget()).IsInDomain(pCoreObject.GetTarget())
               == Interfaces.ClassifierResult.InFSDomain)
         {
            return true;
         }
         return false;
      }
      #endregion

      #region Extension Handling
      public string ClientIdentifier { get; } = "Safety";

      /// <summary>
      /// Looks up by entity Id and calls the creator only on a miss. A null result is not cached,
      /// so the creator runs again on the next call for that entity.
      /// </summary>
      private KCompareObject TryGetOrCreateCompareObject<KCompareObject>(ISplCompareEntity compareEntity, Func<KCompareObject> creator) where KCompareObject : class
      {
         var compareObject = this.TryGetCompareObject<KCompareObject>(compareEntity);
         if (compareObject == null)
         {
            compareObject = creator();
            if (compareObject != null)
               this.m_EntityCompareObjectCache.Add((compareEntity, compareObject));
         }

         return compareObject;
      }

      private KCompareObject TryGetCompareObject<KCompareObject>(ISplCompareEntity compareEntity) where KCompareObject : class
      {
         // On a miss, SingleOrDefault yields the default tuple whose compareObject is null. The
         // as-cast also gives null when the cached object is of another type.
         return this.m_EntityCompareObjectCache.SingleOrDefault(c => c.compareEntity.Id.Equals(compareEntity.Id)).compareObject as KCompareObject;
      }
      public void Compare(ISplCompareResult result, ISplDocumentCompareEntity left, ISplDocumentCompareEntity right)
      {
         DocumentCompare(result, left, right);
      }
      /// <summary>
      /// Virtual so a subclass can replace document comparison; all three arguments are required.
      /// </summary>
      public virtual void DocumentCompare(ISplCompareResult result, ISplDocumentCompareEntity left, ISplDocumentCompareEntity right)
      {
         if (result == null)
         {
            throw new ArgumentNullException(nameof(result));
         }

         if (left == null)
         {
            throw new ArgumentNullException(nameof(left));
         }

         if (right == null)
         {
            throw new ArgumentNullException(nameof(right));
         }
         // The CPU wrappers come from the stored roots rather than from the entities, so each
         // document is tied to the CPU of its side.
         this.FailsafeObjectFactory.TryCreate(m_RootLeft, out IFCpu leftCpu);
         this.FailsafeObjectFactory.TryCreate(m_RootRight, out IFCpu rightCpu);

         var leftVirtualDocument = this.TryGetOrCreateCompareObject(left, () =>
        {
           return NvtDocumentInterfaceSignatureSupplement.Create(left, leftCpu);
        });
         var rightVirtualDocument = this.TryGetOrCreateCompareObject(right, () =>
        {
           return NvtDocumentInterfaceSignatureSupplement.Create(right, rightCpu);
        });

         // The comparison is skipped only when both wrappers exist and neither is used in the
         // failsafe program. For example, left unused and right used still compares, so a change
         // of use is reported. A missing wrapper on either side also proceeds.
         if (leftVirtualDocument != null && !leftVirtualDocument.UsedInFProgram && rightVirtualDocument != null && !rightVirtualDocument.UsedInFProgram)
            return;

         ICompareInformation<INvtDocumentInterfaceSignatureSupplement> aCompareInformation = Resolve<ICompareInformationFactory>().CreateGeneralCompareInformation(leftVirtualDocument, rightVirtualDocument, result.DetailsTexts[ClientId.RightClient]);

         // The compare service is resolved from the left root here, whereas the block and
         // data-type paths resolve it from the compared object.
         GetFailsafeCompareService(this.m_RootLeft).FullCompare(aCompareInformation);

         result.Results[ComparedProperty.LeafBlockEquals] = aCompareInformation.Status;
         result.DetailsTexts[ClientId.LeftClient] = aCompareInformation.SafetyDetailstext; 
      }

      public void Compare(ISplCompareResult result, ISplCoreObjectCompareEntity left, ISplCoreObjectCompareEntity right)
      {
         CoreObjectCompare(result, left, right);

      }
      /// <summary>
      /// Data-type comparison is limited to objects that wrap as failsafe UDTs. If either side does
      /// not wrap, the method returns without writing to the result.
      /// </summary>
      public virtual void CoreObjectCompare(ISplCompareResult result, ISplCoreObjectCompareEntity left, ISplCoreObjectCompareEntity right)
      {
         if (result == null)
         {
            throw new ArgumentNullException(nameof(result));
         }

         if (left == null)
         {
            throw new ArgumentNullException(nameof(left));
         }
         if (right == null)
         {
            throw new ArgumentNullException(nameof(right));
         }
         var leftVirtualDocument = this.TryGetOrCreateCompareObject(left, () =>
         {
            if (!this.FailsafeObjectFactory.TryCreate(left.CoreObject, out IUdt failsafeUdt))
               return null;

            return UdtInterfaceSignatureSupplement.Create(failsafeUdt);
         });
         var rightVirtualDocument = this.TryGetOrCreateCompareObject(right, () =>
         {
            if (!this.FailsafeObjectFactory.TryCreate(right.CoreObject, out IUdt failsafeUdt))
               return null;

            return UdtInterfaceSignatureSupplement.Create(failsafeUdt);
         });

         if (leftVirtualDocument == null || rightVirtualDocument == null)
            return;

         // Skipped only when neither side is failsafe-compliant. A type that became compliant or
         // stopped being compliant is still compared.
         if (!leftVirtualDocument.Object.IsFailsafeCompliant && !rightVirtualDocument.Object.IsFailsafeCompliant)
            return;

         ICompareInformation<IUdtInterfaceSignatureSupplement> aCompareInformation = Resolve<ICompareInformationFactory>().CreateGeneralCompareInformation(leftVirtualDocument, rightVirtualDocument, result.DetailsTexts[ClientId.RightClient]);
         GetFailsafeCompareService(left.CoreObject).FullCompare(aCompareInformation);

         result.Results[ComparedProperty.LeafBlockEquals] = aCompareInformation.Status;
         result.DetailsTexts[ClientId.LeftClient] = aCompareInformation.SafetyDetailstext;
         
      }

      #endregion

      #region Private Functions
      private bool IsOnlineBlock(ICoreObject subject)
      {
         // Only online code blocks and online data blocks count as online; any other type is
         // treated as offline.
         return subject.IsTypeOf(typeof(OnlineCodeBlockData)) || subject.IsTypeOf(typeof(OnlineDataBlockData));
      }

      private IFailsafeCompareService GetFailsafeCompareService(ICoreObject objectToResolve)
      {
         // The service is resolved per object, so the instance depends on the object passed in.
         return Resolve<IFailsafeCompareService>(objectToResolve);
      }

      private bool HasDeletedStatus(IBrowsable browsable)
      {
         // A browsable that is not a core object never counts as deleted. Being in the middle of
         // deletion counts the same as being deleted.
         ICoreObject pCoreObject = browsable as ICoreObject;

         return pCoreObject != null && (pCoreObject.IsDeleted || pCoreObject.IsDeleting);
      }
      #endregion

      #region Extension Properties  
      /// <summary>
      /// List of current comparsions that are processed.
      /// Multiple showings of the compare panel with the same blocks can cause
      /// this DLC (per object) to be called multiple times and for different
      /// comparisons in parallel.
      /// </summary>
      private readonly List<(ISplCompareEntity compareEntity, object compareObject)> m_EntityCompareObjectCache = new List<(ISplCompareEntity, object)>();

      #region ISplExtensionProperty

      /// <summary>
      /// Only the interface checksum extension id is answered. It shares the entity cache with
      /// CoreObjectCompare, so a wrapper already built while comparing is reused. The method
      /// returns true exactly when a value was set.
      /// </summary>
      public bool TryGetDetailedValue(ISplCoreObjectCompareEntity compareEntity, string extensionId, out object propertyValue)
      {
         propertyValue = null;

         if (extensionId == "ExtensionProperty.Safety.InterfaceChecksum")
         {
            var virtualDocument = this.TryGetOrCreateCompareObject(compareEntity, () =>
            {
               if (!this.FailsafeObjectFactory.TryCreate(compareEntity.CoreObject, out IUdt failsafeUdt))
                  return null;

               return UdtInterfaceSignatureSupplement.Create(failsafeUdt);
            });

            // Only failsafe-compliant data types expose a checksum; the user-formatted interface
            // signature is returned.
            if (virtualDocument != null && virtualDocument.Object.IsFailsafeCompliant)
            {
               propertyValue = virtualDocument.InterfaceSignatureUserFormatted;
            }
         }

         return propertyValue != null;
      }

      /// <summary>
      /// Document variant: it tries the cache first, and on a miss it has to find a core object for
      /// the entity's target before it can build a wrapper.
      /// </summary>
      public bool TryGetDetailedValue(ISplDocumentCompareEntity compareEntity, string extensionId, out object propertyValue)
      {
         propertyValue = null;

         if (extensionId == "ExtensionProperty.Safety.InterfaceChecksum")
         {

             var virtualDocument = this.TryGetCompareObject<INvtDocumentInterfaceSignatureSupplement>(compareEntity);
            if (virtualDocument == null)
            {
               virtualDocument = null;
               ICoreObject coreObject = null;
               // The core object is first looked up through the project working context's target
               // provider, which is loaded by its id. This works only when the entity's target is
               // an ISplSwTarget.
               if(WorkingContextFinder.TryGetProjectWorkingContextAndPersistenceAsFallback(this.WorkingContext, out IWorkingContext aProjectWorkingContext))
               {
                  IDomainToCoreObjectSupport domainToCoreObjectSupport = (IDomainToCoreObjectSupport)aProjectWorkingContext.DlcManager.Load("Siemens.Simatic.Lang.SwTarget.SplSwTargetProvider");

                  if (compareEntity.Target is ISplSwTarget swTarget)
                  {
                     coreObject = domainToCoreObjectSupport.TryGetCoreObject(typeof(ISplSwTarget), swTarget);
                  }
               }

               // Falls back to the roots: null if there is no left root, the left root if its
               // software target equals the entity's target, and otherwise the right root.
               coreObject = coreObject ?? (m_RootLeft != null ? DomainEntityAccess.Instance.TryGetSplSwTarget(m_RootLeft)?.Equals(compareEntity.Target) == true ? m_RootLeft : m_RootRight : null);

               if (coreObject != null)
               {
                  // The CPU wrapper is passed to the creator even when TryCreate did not produce
                  // one.
                  this.FailsafeObjectFactory.TryCreate(coreObject, out IFCpu failsafeCpu);

                  virtualDocument = this.TryGetOrCreateCompareObject(compareEntity, () =>
                  {
                     return NvtDocumentInterfaceSignatureSupplement.Create(compareEntity, failsafeCpu);
                  });
               }
            }
            // A document reports a checksum only when it is used in the failsafe program.
            // Otherwise the method returns false.
            if (virtualDocument != null)
            {
               if (virtualDocument.UsedInFProgram)
               {
                  propertyValue = virtualDocument.InterfaceSignatureUserFormatted;
               }
            }
         }

         return propertyValue != null;
      }

      #endregion
      #endregion
   }
}
