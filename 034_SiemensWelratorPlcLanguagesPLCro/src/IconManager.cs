/*
 * Builds and caches the images shown in the cross-reference grids, then answers icon requests for
 * grid cells. The constructor fills two dictionaries. One holds assignment-view images keyed by
 * resource name. The other holds program-structure images keyed by cell-type string, some of them
 * two images merged through the icon service. GetIcon (for a core object) and GetIconFromIdent
 * (for an ident) switch on the attribute id: some ids return a cached image, others merge the icon
 * service's image for the object with a cached or freshly built overlay. Dispose empties the
 * caches and drops the service, and the nested proxy builds the manager with the service it loads.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.PLCrossRef.AssignmentView;
using Siemens.Welrator.PlcLanguages.PLCrossRef.ProgramStructureView;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
   /// <summary>
   /// Owns the icon service reference and both icon caches. The constructor is private, so
   /// instances are created here or by the nested proxy.
   /// </summary>
   public class IconManager : IDisposable, IIconManager
   {
      #region Dlc

      /// <summary>
      /// Proxy exposed under the same interface; every member forwards to the real IconManager held
      /// in Implementation.
      /// </summary>
      private class Dlc : ProxyDlcBase<IconManager>, IIconManager
      {
         /// <summary>
         /// Loads the icon service by its Dlc id and hands it to the private constructor, which
         /// throws if the service comes back null.
         /// </summary>
         protected override IconManager CreateImplementation()
         {
            var iconService = LoadByDlcId<IIconService>(DlcIds.Platform.CommonServices.IconService);
            return new IconManager(iconService);
         }

         public ResourceManager ResourcesResourceManager
         {
            get { return Implementation.ResourcesResourceManager; }
         }

         public ResourceManager AssignmentResourceManager
         {
            get { return Implementation.AssignmentResourceManager; }
         }

         public ResourceManager ProgramStructureResourceManager
         {
            get { return Implementation.ProgramStructureResourceManager; }
         }

         /// <summary>
         /// Forwards unchanged, so the argument checks and null results of the implementation apply
         /// to proxy callers too.
         /// </summary>
         public ImageResource GetIcon(string attributeId, ICoreObject coreObject)
         {
            return Implementation.GetIcon(attributeId, coreObject);
         }

         /// <summary>
         /// Ident-based variant; it forwards in the same way as GetIcon.
         /// </summary>
         public ImageResource GetIconFromIdent(string attributeId, IIdent ident)
         {
            return Implementation.GetIconFromIdent(attributeId, ident);
         }
      }

      #endregion

      /// <summary>
      /// Resource base name for the resources grid, used when ResourcesResourceManager is first
      /// read.
      /// </summary>
      internal const string s_ResourcesResource = "Siemens.Simatic.PlcLanguages.PLCrossRef.ResourcesView.ResourcesGridResource";
      /// <summary>
      /// Set once by the constructor and used for every merge and object-icon lookup; Dispose sets
      /// it to null.
      /// </summary>
      private IIconService m_IconService;

      /// <summary>
      /// Cache of program-structure images keyed by cell-type id, reached through
      /// ProgramStructureIconList so it is created on demand.
      /// </summary>
      private IDictionary<string, ImageResource> m_ProgramStructureIconList;
      /// <summary>
      /// Cache of assignment-view images keyed by resource name, reached through AssignmentIconList
      /// so it is created on demand.
      /// </summary>
      private IDictionary<string, ImageResource> m_AssignmentIconList;

      /// <summary>
      /// Lazily creates the manager on first read. A value assigned through the setter, or a null
      /// that forces re-creation, takes its place.
      /// </summary>
      public ResourceManager ResourcesResourceManager
      {
         get
         {
            if (m_ResourcesResourceManager == null)
            {
               // The resources are looked up in the assembly that contains the runtime type of
               // this object.
               m_ResourcesResourceManager = new ResourceManager(s_ResourcesResource, GetType().Assembly);
            }
            return m_ResourcesResourceManager;
         }
         // Assigning null makes the next read build a fresh manager rather than return null.
         set { m_ResourcesResourceManager = value; }
      }

      /// <summary>
      /// Same lazy pattern as above, for the assignment grid's resources. Dispose resets it to
      /// null, so a later read recreates it.
      /// </summary>
      public ResourceManager AssignmentResourceManager
      {
         get
         {
            if (m_AssignmentResourceManager == null)
            {
               m_AssignmentResourceManager = new ResourceManager("Siemens.Simatic.PlcLanguages.PLCrossRef.AssignmentView.AssignmentGridResource", GetType().Assembly);
            }
            return m_AssignmentResourceManager;
         }
         set { m_AssignmentResourceManager = value; }
      }

      /// <summary>
      /// Same lazy pattern, for the program structure grid's resources. Dispose also resets this
      /// one.
      /// </summary>
      public ResourceManager ProgramStructureResourceManager
      {
         get
         {
            if (m_ProgramStructureResourceManager == null)
            {
               m_ProgramStructureResourceManager = new ResourceManager("Siemens.Simatic.PlcLanguages.PLCrossRef.ProgramStructureView.ProgramStructureGridResource", GetType().Assembly);
            }
            return m_ProgramStructureResourceManager;
         }
         set { m_ProgramStructureResourceManager = value; }
      }

      #region const member

      /// <summary>
      /// Cell-type names for which CreateAllIcons tries to prepare a cached program-structure
      /// image. A name that matches no case in that switch gets no entry, so lookups for it return
      /// null. Because entries are added with Add, two names that reach the same case would throw
      /// during construction.
      /// </summary>
      private readonly string[] s_ProgramStructureIconNameArray = new string[]
         {
            "CALLRec",
            "UC",
            "CC",
            "UCRec",
            "CCRec",
            "Duplicate",
            "CompileUDTAndInterfaceConflict",
            "CompileDuplicate",
            "CompileBlock",
            "CompileDB",
            "CompileUDTBlock",
            "CompileUDTNotReferencedByOB",
            "CompileBlockNotReferencedByOB",
            "CompileDBNotReferencedByOB",
            "CompileMultiInstanceDB",
            "TimestampConflict",
            "TimestampInstanceDBConflict",
            "CompileUDTandTimestampConflict",
            "ConflictAndCompile",
            "Interface",
            "InterfaceRec",
            "InterfaceConflict",
            "BlockNotReferencedByOB",
            "BlockNotReferencedByOBTimeStampConflict",
            "MultiInstanceDB",
            "FC",
            "FB",
            "DB",
            "TRef",
         };

      /// <summary>
      /// Assignment resource names that are each wrapped in an ImageResource and cached under their
      /// own name. They must be unique, because Dictionary.Add throws on a repeated key.
      /// </summary>
      private readonly string[] s_AssignmentIconNameArray = new string[]
         {
            AssignmentGridResource.ICO_IECPL_Empty,
            AssignmentGridResource.ICO_IECPL_ALBitPointerSelected,
            AssignmentGridResource.ICO_IECPL_ALBitPointerSelectedUn,
            AssignmentGridResource.ICO_IECPL_ALBitSelected,
            AssignmentGridResource.ICO_IECPL_ALBitSelectedUn,
            AssignmentGridResource.ICO_IECPL_ALByteBodySelected,
            AssignmentGridResource.ICO_IECPL_ALByteBodySelectedUn,
            AssignmentGridResource.ICO_IECPL_ALByteFootSelected,
            AssignmentGridResource.ICO_IECPL_ALByteFootSelectedUn,
            AssignmentGridResource.ICO_IECPL_ALByteHeadSelected,
            AssignmentGridResource.ICO_IECPL_ALByteHeadSelectedUn,
            AssignmentGridResource.ICO_IECPL_ALByteSelected,
            AssignmentGridResource.ICO_IECPL_ALByteSelectedUn,
            AssignmentGridResource.ICO_IECPL_ALPointerSelected,
            AssignmentGridResource.ICO_IECPL_ALPointerSelectedUn,
            AssignmentGridResource.ICO_PE_Legend,
            AssignmentGridResource.ICO_PE_InfoWarning,
            AssignmentGridResource.ICO_PE_RetainIndicator,
            AssignmentGridResource.ICO_PE_ClockMemory,
            AssignmentGridResource.ICO_PE_SystemMemory,
         };

      #endregion const member

      /// <summary>
      /// The service must be stored before CreateAllIcons runs, because the two-image cases merge
      /// through it. A null service throws ArgumentNullException instead of producing a manager
      /// with empty caches.
      /// </summary>
      private IconManager(IIconService iconService)
      {
         if (iconService == null)
         {
            throw new ArgumentNullException("iconService");
         }
         m_IconService = iconService;
         // All images are built eagerly here. The later lookups only read the dictionaries and
         // never add to them.
         CreateAllIcons();
      }

      #region dispose pattern

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Only the managed branch does work. It goes through the list properties, which recreate an
      /// empty dictionary when the field is already null, so a second Dispose clears a new empty
      /// dictionary instead of failing.
      /// </summary>
      protected virtual void Dispose(bool disposing)
      {
         if (disposing)
         {
            // After this, lookups through the caches find nothing and return null.
            AssignmentIconList.Clear();
            m_AssignmentIconList = null;
            // Setting the resource managers to null through their setters means a later read
            // builds a new manager instead of returning null.
            AssignmentResourceManager = null;
            m_IconService = null;
            ProgramStructureIconList.Clear();
            m_ProgramStructureIconList = null;
            ProgramStructureResourceManager = null;
         }
      }

      #endregion dispose pattern

      /// <summary>
      /// Never returns null: a missing dictionary is created empty on demand, including after
      /// Dispose has cleared the field.
      /// </summary>
      private IDictionary<string, ImageResource> AssignmentIconList
      {
         get
         {
            if (m_AssignmentIconList != null)
            {
               return m_AssignmentIconList;
            }

            m_AssignmentIconList = new Dictionary<string, ImageResource>();
            return m_AssignmentIconList;
         }
      }

      /// <summary>
      /// Same on-demand creation as AssignmentIconList, for the program-structure cache.
      /// </summary>
      private IDictionary<string, ImageResource> ProgramStructureIconList
      {
         get
         {
            if (m_ProgramStructureIconList != null)
            {
               return m_ProgramStructureIconList;
            }

            m_ProgramStructureIconList = new Dictionary<string, ImageResource>();
            return m_ProgramStructureIconList;
         }
      }

      #region Private Methods - Icondispatcher

      /// <summary>
      /// Backing fields for the three lazily created resource managers above.
      /// </summary>
      private ResourceManager m_AssignmentResourceManager;
      private ResourceManager m_ProgramStructureResourceManager;
      private ResourceManager m_ResourcesResourceManager;



      /// <summary>
      /// Fills both caches once; it is called only from the constructor.
      /// </summary>
      private void CreateAllIcons()
      {
         // With no service, neither cache is filled and every cached lookup returns null.
         if (m_IconService == null)
         {
            return;
         }

         // Assignment images are plain resources with no overlay. Each one is keyed by the same
         // name it is loaded from.
         foreach (string iconId in s_AssignmentIconNameArray)
         {
            var icon = new ImageResource(typeof(AssignmentGridResource), iconId);
            AssignmentIconList.Add(iconId, icon);
         }

         // Each cell-type name picks either one image or a pair. A pair puts an overlay on a base
         // image, for example CompileDuplicate = DuplicateBlock image plus the
         // OverlayTOInconsistent overlay.
         foreach (string attributeId in s_ProgramStructureIconNameArray)
         {
            // Case labels must be distinct constants, so each name reaches at most one case. A
            // name with no case, such as one absent from the constants listed, is skipped without
            // error.
            switch (attributeId)
            {
               case ProgramStructureView.CellTypes.FB:
                  AddIconToProgramstructureIconList(attributeId, ProgramStructureGridResource.ICO_PE_ProgramBlockFB);
                  break;
               case ProgramStructureView.CellTypes.FC:
                  AddIconToProgramstructureIconList(attributeId, ProgramStructureGridResource.ICO_PE_ProgramBlockFC);
                  break;
               case ProgramStructureView.CellTypes.DB:
                  AddIconToProgramstructureIconList(attributeId, ProgramStructureGridResource.ICO_PE_ProgramBlockSFB_FB_DBInstance);
                  break;
               case ProgramStructureView.CellTypes.CompileUDTandTimestampConflict:
                  // The first id is the base image and the second is laid over it; swapping them
                  // changes which image the service treats as the base.
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_IECPL_DataTypesCrashed,
                                                    ProgramStructureGridResource.ICO_IECPL_OverlayTimestampConflict);
                  break;
               case ProgramStructureView.CellTypes.CompileOther:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_PE_OverlayTOInconsistent);
                  break;
               case ProgramStructureView.CellTypes.MultiInstanceDB:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_PE_ProgramBlockSFB_FB_DBMultiInstance);
                  break;
               case ProgramStructureView.CellTypes.InterfaceRec:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_IECPL_RecursiveInterface);
                  break;
               case ProgramStructureView.CellTypes.ConflictAndCompile:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_IECPL_OverlayProgramBlockCrashed,
                                                    ProgramStructureGridResource.ICO_IECPL_OverlayInterfaceConflict);
                  break;
               case ProgramStructureView.CellTypes.Duplicate:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_IECPL_DuplicateBlock);
                  break;
               case ProgramStructureView.CellTypes.CompileDuplicate:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_IECPL_DuplicateBlock,
                                                    ProgramStructureGridResource.ICO_PE_OverlayTOInconsistent);
                  break;
               case ProgramStructureView.CellTypes.InterfaceConflict:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_IECPL_OverlayInterfaceConflict);
                  break;
               case ProgramStructureView.CellTypes.CALLRec:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_IECPL_RecursiveCall);
                  break;
               case ProgramStructureView.CellTypes.UCRec:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_IECPL_RecursiveUC);
                  break;
               case ProgramStructureView.CellTypes.CCRec:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_IECPL_RecursiveCC);
                  break;
               case ProgramStructureView.CellTypes.BlockNotReferencedByOBTimeStampConflict:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_IECPL_OverlayTimestampConflict,
                                                    ProgramStructureGridResource.ICO_PE_OverlayObjectNotUsed);
                  break;
               case ProgramStructureView.CellTypes.TRef:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_IECPL_OverlayNotExisting);
                  break;
               case ProgramStructureView.CellTypes.CompileDB:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_IECPL_OverlayProgramBlockDBCrashed);
                  break;
               case ProgramStructureView.CellTypes.CompileUDTBlock:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_IECPL_DataTypesCrashed);
                  break;
               case ProgramStructureView.CellTypes.CompileUDTNotReferencedByOB:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_IECPL_DataTypesCrashed,
                                                    ProgramStructureGridResource.ICO_PE_OverlayObjectNotUsed);
                  break;
               case ProgramStructureView.CellTypes.CompileUDTAndInterfaceConflict:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_IECPL_DataTypesCrashed,
                                                    ProgramStructureGridResource.ICO_IECPL_OverlayInterfaceConflict);
                  break;
               case ProgramStructureView.CellTypes.CompileDBNotReferencedByOB:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_IECPL_OverlayProgramBlockDBCrashed,
                                                    ProgramStructureGridResource.ICO_PE_OverlayObjectNotUsed);
                  break;
               case ProgramStructureView.CellTypes.CompileBlockNotReferencedByOB:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_IECPL_OverlayProgramBlockCrashed,
                                                    ProgramStructureGridResource.ICO_PE_OverlayObjectNotUsed);
                  break;
               case ProgramStructureView.CellTypes.BlockNotReferencedByOB:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_PE_OverlayObjectNotUsed);
                  break;
               case ProgramStructureView.CellTypes.UC:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_IECPL_CallUnconditional);
                  break;
               case ProgramStructureView.CellTypes.CC:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_IECPL_CallConditional);
                  break;
               case ProgramStructureView.CellTypes.Interface:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_IECPL_CallUsageInInterface);
                  break;
               case ProgramStructureView.CellTypes.CompileBlock:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_IECPL_OverlayProgramBlockCrashed);
                  break;
               case ProgramStructureView.CellTypes.TimestampConflict:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_IECPL_OverlayProgramBlockCrashed,
                                                    ProgramStructureGridResource.ICO_IECPL_OverlayTimestampConflict);
                  break;
               case ProgramStructureView.CellTypes.TimestampInstanceDBConflict:
                  AddIconToProgramstructureIconList(attributeId,
                                                    ProgramStructureGridResource.ICO_IECPL_OverlayProgramBlockDBCrashed,
                                                    ProgramStructureGridResource.ICO_IECPL_OverlayTimestampConflict);
                  break;
            }
         }
      }

      /// <summary>
      /// Caches a single resource image under the cell-type id; a repeated attributeId makes Add
      /// throw.
      /// </summary>
      private void AddIconToProgramstructureIconList(string attributeId, string iconId)
      {
         ImageResource baseIcon = GetIconById(iconId);
         ProgramStructureIconList.Add(attributeId, baseIcon);
      }

      /// <summary>
      /// Builds both images, lets the icon service merge the second onto the first, and caches only
      /// the merged result.
      /// </summary>
      private void AddIconToProgramstructureIconList(string attributeId, string icon1Id, string icon2Id)
      {
         ImageResource baseIcon = GetIconById(icon1Id);
         ImageResource icon2 = GetIconById(icon2Id);
         // Depends on m_IconService being set, which the constructor guarantees before
         // CreateAllIcons runs.
         ImageResource mergeIcon = m_IconService.Merge(baseIcon, icon2);
         ProgramStructureIconList.Add(attributeId, mergeIcon);
      }

      /// <summary>
      /// Creates a new resource reference on each call; all caching is done by the dictionaries,
      /// not here.
      /// </summary>
      private ImageResource GetIconById(string iconId)
      {
         return new ImageResource(typeof(ProgramStructureGridResource), iconId);
      }

      /// <summary>
      /// Returns null for a block whose know-how protection is active, so the recursion or
      /// duplicate marker stays hidden for it. Otherwise it returns the cached image for the id.
      /// </summary>
      private ImageResource GetRecursiveIcon(string attributeId, ICoreObject coreObject)
      {
         // The business-logic block is checked only when it is an IIECPLObject; any other result
         // skips the protection test.
         var iecplObj = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(coreObject) as IIECPLObject;
         if (iecplObj != null && iecplObj.IsKnowHowProtectionActive(false))
         {
            return null;
         }
         return TryGetProgramStructureIcon(attributeId);
      }

      #endregion Private Methods - Icondispatcher

      #region Internal Methods

      /// <summary>
      /// Dispatches on attributeId. Most cases either return a cached image or merge the service's
      /// icon for coreObject with an overlay. Ids that match no case fall back to the service's
      /// plain icon for the object. Results may be null when the service icon or the cache entry is
      /// missing.
      /// </summary>
      public ImageResource GetIcon(string attributeId, ICoreObject coreObject)
      {
         // Both null and an empty string throw ArgumentNullException.
         if (string.IsNullOrEmpty(attributeId))
         {
            throw new ArgumentNullException("attributeId");
         }
         ImageResource icon;
         ImageResource ovlIcon1 = null;
         ImageResource mergedIcon = null;
         switch (attributeId)
         {
            // The type checks are not exclusive, so the last match wins. DB beats FB beats FC, and
            // an interface access whose operand is a multi-instance FB or an FC overrides all
            // three. When nothing matches, the result is null.
            case ProgramStructureView.CellTypes.IndirectDBAccess:
               {
                  string iconAttributeId = null;
                  if (coreObject.IsTypeOf(FCBlockData.FullName))
                  {
                     iconAttributeId = ProgramStructureView.CellTypes.FC;
                  }
                  if (coreObject.IsTypeOf(FBBlockData.FullName))
                  {
                     iconAttributeId = ProgramStructureView.CellTypes.FB;
                  }
                  if (coreObject.IsTypeOf(DBBlockData.FullName))
                  {
                     iconAttributeId = ProgramStructureView.CellTypes.DB;
                  }
                  // For interface accesses the icon follows the operand's type: Multi_FB maps to
                  // FB and Block_FC maps to FC. Other operand types keep any earlier choice.
                  if (coreObject.IsTypeOf(InterfaceAccData.FullName))
                  {
                     var operandData = coreObject.GetAttributeSet<IOperandData>();
                     if (operandData != null)
                     {
                        switch (operandData.SwType.Type)
                        {
                           case Lang.Model.Idents.OperandType.Multi_FB:
                              iconAttributeId = ProgramStructureView.CellTypes.FB;
                              break;

                           case Lang.Model.Idents.OperandType.Block_FC:
                              iconAttributeId = ProgramStructureView.CellTypes.FC;
                              break;
                        }
                     }
                  }
                  // Only FC, FB or DB ids are possible here, and their cached images are returned
                  // without any overlay.
                  if (iconAttributeId != null)
                  {
                     return TryGetProgramStructureIcon(iconAttributeId);
                  }
                  return null;
               }
            // These ids pass through the know-how protection check before the cached image is
            // returned.
            case ProgramStructureView.CellTypes.CompileDuplicate:
            case ProgramStructureView.CellTypes.MultiInstanceDB:
            case ProgramStructureView.CellTypes.Duplicate:
            case ProgramStructureView.CellTypes.InterfaceRec:
            case ProgramStructureView.CellTypes.CALLRec:
               return GetRecursiveIcon(attributeId, coreObject);
            // These ids return their cached image as is, without looking at coreObject.
            case ProgramStructureView.CellTypes.Interface:
            case ProgramStructureView.CellTypes.UCRec:
            case ProgramStructureView.CellTypes.CCRec:
            case ProgramStructureView.CellTypes.CompileFBDB:
            case ProgramStructureView.CellTypes.UC:
            case ProgramStructureView.CellTypes.CC:
               return TryGetProgramStructureIcon(attributeId);
            // The base is the cached FB image for instructions and the object's own service icon
            // otherwise. The cached TRef overlay goes on top.
            case ProgramStructureView.CellTypes.TRef:
               ImageResource fbBaseIcon;
               if (coreObject.IsTypeOf(InstructionData.FullName))
               {
                  fbBaseIcon = TryGetProgramStructureIcon(ProgramStructureView.CellTypes.FB);
               }
               else
               {
                  fbBaseIcon = m_IconService.GetIcon(coreObject as IBrowsable);
               }

               // This merge is not guarded by a null check, unlike the later cases.
               ovlIcon1 = TryGetProgramStructureIcon(attributeId);
               mergedIcon = m_IconService.Merge(fbBaseIcon, ovlIcon1);
               return mergedIcon;
            // Technology data blocks get a freshly built TOInconsistent overlay, merged even when
            // the service icon is null. Other blocks use the cached CompileDB overlay and yield
            // null when the service icon is null.
            case ProgramStructureView.CellTypes.CompileDB:
               icon = m_IconService.GetIcon(coreObject as IBrowsable);
               if (coreObject.IsTypeOf(TechnologicalDataBlockData.FullName))
               {
                  ovlIcon1 = new ImageResource(
                     typeof(ProgramStructureGridResource),
                     ProgramStructureGridResource.ICO_PE_OverlayTOInconsistent);
                  mergedIcon = m_IconService.Merge(icon, ovlIcon1);
               }
               else
               {
                  ovlIcon1 = TryGetProgramStructureIcon(attributeId);
                  // A missing object icon leaves mergedIcon null, so the cell shows no icon rather
                  // than the bare overlay.
                  if (icon != null)
                  {
                     mergedIcon = m_IconService.Merge(icon, ovlIcon1);
                  }
               }

               return mergedIcon;
            // Technology data blocks get two overlays in sequence, object-not-used and then
            // TOInconsistent. Other blocks take the cached CompileDBNotReferencedByOB image,
            // itself a pair, as the single overlay.
            case ProgramStructureView.CellTypes.CompileDBNotReferencedByOB:
               icon = m_IconService.GetIcon(coreObject as IBrowsable);
               if (coreObject.IsTypeOf(TechnologicalDataBlockData.FullName))
               {
                  // Replaces the icon fetched above with the base icon, so the two overlays are
                  // applied to the service's base icon, not to its full icon.
                  icon = m_IconService.GetBaseIcon(coreObject as IBrowsable);
                  ovlIcon1 = new ImageResource(
                     typeof(ProgramStructureGridResource),
                     ProgramStructureGridResource.ICO_PE_OverlayObjectNotUsed);
                  if (icon != null)
                  {
                     mergedIcon = m_IconService.Merge(icon, ovlIcon1);
                  }
                  // The second overlay is applied only if the first merge produced a result.
                  if (mergedIcon != null)
                  {
                     ovlIcon1 = new ImageResource(
                        typeof(ProgramStructureGridResource),
                        ProgramStructureGridResource.ICO_PE_OverlayTOInconsistent);
                     mergedIcon = m_IconService.Merge(mergedIcon, ovlIcon1);
                  }
               }
               else
               {
                  ovlIcon1 = TryGetProgramStructureIcon(attributeId);
                  if (icon != null)
                  {
                     mergedIcon = m_IconService.Merge(icon, ovlIcon1);
                  }
               }

               return mergedIcon;
            // The overlay is the object-not-used image, built fresh for technology data blocks or
            // taken from the BlockNotReferencedByOB cache entry otherwise. The merge happens only
            // when both the icon and the overlay exist.
            case ProgramStructureView.CellTypes.DBNotReferencedByOB:
               icon = m_IconService.GetIcon(coreObject as IBrowsable);
               if (coreObject.IsTypeOf(TechnologicalDataBlockData.FullName))
               {
                  ovlIcon1 = new ImageResource(
                     typeof(ProgramStructureGridResource), ProgramStructureGridResource.ICO_PE_OverlayObjectNotUsed);
               }
               else
               {
                  ovlIcon1 = TryGetProgramStructureIcon(ProgramStructureView.CellTypes.BlockNotReferencedByOB);
               }
               if (icon != null && ovlIcon1 != null)
               {
                  mergedIcon = m_IconService.Merge(icon, ovlIcon1);
               }

               return mergedIcon;
            // User data types reuse the cached CompileUDTandTimestampConflict pair as their
            // overlay; other objects use the TimestampConflict pair.
            case ProgramStructureView.CellTypes.TimestampConflict:
               icon = m_IconService.GetIcon(coreObject as IBrowsable);
               if (coreObject.IsTypeOf(UserTypeData.FullName))
               {
                  ovlIcon1 = TryGetProgramStructureIcon(ProgramStructureView.CellTypes.CompileUDTandTimestampConflict);
               }
               else
               {
                  ovlIcon1 = TryGetProgramStructureIcon(attributeId);
               }
               if (icon != null)
               {
                  mergedIcon = m_IconService.Merge(icon, ovlIcon1);
               }

               return mergedIcon;
            // Shared path for these ids: the object's service icon with the cached image of the
            // same id laid over it. The result is null when the object has no icon. An id with no
            // cache entry gives the service a null overlay.
            case ProgramStructureView.CellTypes.CompileUDTBlock: 
            case ProgramStructureView.CellTypes.CompileBlock:
            case ProgramStructureView.CellTypes.InterfaceConflict:
            case ProgramStructureView.CellTypes.BlockNotReferencedByOBTimeStampConflict:
            case ProgramStructureView.CellTypes.BlockNotReferencedByOB:
            case ProgramStructureView.CellTypes.CompileBlockNotReferencedByOB:
            case ProgramStructureView.CellTypes.CompileUDTNotReferencedByOB:
            case ProgramStructureView.CellTypes.TimestampInstanceDBConflict:
            case ProgramStructureView.CellTypes.CompileUDTAndInterfaceConflict:
            case ProgramStructureView.CellTypes.ConflictAndCompile:
            case ProgramStructureView.CellTypes.InstanceDBConflict:
            case ProgramStructureView.CellTypes.TimestampMultiInstanceDBConflict:
               icon = m_IconService.GetIcon(coreObject as IBrowsable);
               ovlIcon1 = TryGetProgramStructureIcon(attributeId);
               if (icon != null)
               {
                  mergedIcon = m_IconService.Merge(icon, ovlIcon1);
               }

               return mergedIcon;
            // Assignment ids ignore coreObject and return the cached image. ICO_IECPL_Empty is
            // cached but is not among these labels.
            case AssignmentGridResource.ICO_IECPL_ALByteSelectedUn:
            case AssignmentGridResource.ICO_PE_SystemMemory:
            case AssignmentGridResource.ICO_PE_RetainIndicator:
            case AssignmentGridResource.ICO_IECPL_ALPointerSelectedUn:
            case AssignmentGridResource.ICO_IECPL_ALPointerSelected:
            case AssignmentGridResource.ICO_IECPL_ALBitPointerSelected:
            case AssignmentGridResource.ICO_IECPL_ALByteBodySelectedUn:
            case AssignmentGridResource.ICO_IECPL_ALByteFootSelectedUn:
            case AssignmentGridResource.ICO_IECPL_ALByteHeadSelectedUn:
            case AssignmentGridResource.ICO_PE_ClockMemory:
            case AssignmentGridResource.ICO_PE_InfoWarning:
            case AssignmentGridResource.ICO_IECPL_ALBitPointerSelectedUn:
            case AssignmentGridResource.ICO_PE_Legend:
            case AssignmentGridResource.ICO_IECPL_ALBitSelected:
            case AssignmentGridResource.ICO_IECPL_ALBitSelectedUn:
            case AssignmentGridResource.ICO_IECPL_ALByteBodySelected:
            case AssignmentGridResource.ICO_IECPL_ALByteFootSelected:
            case AssignmentGridResource.ICO_IECPL_ALByteHeadSelected:
            case AssignmentGridResource.ICO_IECPL_ALByteSelected:
               icon = TryGetAssignmentIcon(attributeId);
               return icon;
            // Any other id, including an empty-looking but non-empty one, returns the service's
            // icon for the object cast to IBrowsable.
            default:
               return m_IconService.GetIcon(coreObject as IBrowsable);
         }
      }

      /// <summary>
      /// Ident-based counterpart of GetIcon. It has no core object to ask the service for an icon,
      /// so its results come only from the caches. Unknown ids yield null instead of a service
      /// icon.
      /// </summary>
      public ImageResource GetIconFromIdent(string attributeId, IIdent ident)
      {
         if (string.IsNullOrEmpty(attributeId))
         {
            throw new ArgumentNullException("attributeId");
         }
         ImageResource icon;
         ImageResource ovlIcon1 = null;
         ImageResource mergedIcon = null;
         switch (attributeId)
         {
            case ProgramStructureView.CellTypes.IndirectDBAccess:
               {
                  string iconAttributeId = null;
                  if (ident is IFCBlock)
                  {
                     iconAttributeId = ProgramStructureView.CellTypes.FC;
                  }
                  if (ident is IFBBlock)
                  {
                     iconAttributeId = ProgramStructureView.CellTypes.FB;
                  }
                  if (ident is IDBBlock)
                  {
                     iconAttributeId = ProgramStructureView.CellTypes.DB;
                  }
                  // The cast requires the interface access to also be an IOperand and throws
                  // otherwise. Its type class selects FB for Fb_Type and FC for Fc_Type.
                  if (ident is IInterfaceAccess)
                  {
                     IOperand operandData = (IOperand)ident;

                     if (operandData != null)
                     {
                        switch (operandData.Type.TypeClass)
                        {
                           case Lang.Types.DOLExternal.TypeSystem.TypeClass.Fb_Type:
                              iconAttributeId = ProgramStructureView.CellTypes.FB;
                              break;

                           case Lang.Types.DOLExternal.TypeSystem.TypeClass.Fc_Type:
                              iconAttributeId = ProgramStructureView.CellTypes.FC;
                              break;
                        }
                     }
                  }
                  if (iconAttributeId != null)
                  {
                     return TryGetProgramStructureIcon(iconAttributeId);
                  }
                  return null;
               }
            // Builds the instance-DB image from the cached DB image with the cached CompileDB
            // image laid over it. When the DB entry is missing the result is null, and no merge is
            // attempted.
            case ProgramStructureView.CellTypes.InstanceDB:
               icon = TryGetProgramStructureIcon(ProgramStructureView.CellTypes.DB);
               ovlIcon1 = TryGetProgramStructureIcon(ProgramStructureView.CellTypes.CompileDB);
               if (icon != null)
               {
                  icon = m_IconService.Merge(icon, ovlIcon1);
               }
               return icon;
            // Unlike GetIcon, these ids skip the know-how protection check and return the cached
            // image directly.
            case ProgramStructureView.CellTypes.CompileDuplicate:
            case ProgramStructureView.CellTypes.MultiInstanceDB:
            case ProgramStructureView.CellTypes.Duplicate:
            case ProgramStructureView.CellTypes.InterfaceRec:
            case ProgramStructureView.CellTypes.CALLRec:
            case ProgramStructureView.CellTypes.UCRec:
            case ProgramStructureView.CellTypes.CCRec:
            case ProgramStructureView.CellTypes.CompileFBDB:
               icon = TryGetProgramStructureIcon(attributeId);
               return icon;
            case ProgramStructureView.CellTypes.Interface:
            case ProgramStructureView.CellTypes.UC:
            case ProgramStructureView.CellTypes.CC:
               return TryGetProgramStructureIcon(attributeId);
            // Only instructions get a result: the cached FB image with the TRef overlay. Any other
            // ident yields null.
            case ProgramStructureView.CellTypes.TRef:
               if (!(ident is IInstruction))
               {
                  return null;
               }
               ImageResource fbBaseIcon = TryGetProgramStructureIcon(ProgramStructureView.CellTypes.FB);
               ovlIcon1 = TryGetProgramStructureIcon(attributeId);
               mergedIcon = m_IconService.Merge(fbBaseIcon, ovlIcon1);
               return mergedIcon;
            // Assignment ids return the cached image regardless of the ident.
            case AssignmentGridResource.ICO_PE_ClockMemory:
            case AssignmentGridResource.ICO_PE_InfoWarning:
            case AssignmentGridResource.ICO_PE_SystemMemory:
            case AssignmentGridResource.ICO_PE_Legend:
            case AssignmentGridResource.ICO_PE_RetainIndicator:
            case AssignmentGridResource.ICO_IECPL_ALBitPointerSelected:
            case AssignmentGridResource.ICO_IECPL_ALByteBodySelectedUn:
            case AssignmentGridResource.ICO_IECPL_ALByteFootSelectedUn:
            case AssignmentGridResource.ICO_IECPL_ALByteHeadSelectedUn:
            case AssignmentGridResource.ICO_IECPL_ALBitPointerSelectedUn:
            case AssignmentGridResource.ICO_IECPL_ALBitSelected:
            case AssignmentGridResource.ICO_IECPL_ALBitSelectedUn:
            case AssignmentGridResource.ICO_IECPL_ALByteBodySelected:
            case AssignmentGridResource.ICO_IECPL_ALByteFootSelected:
            case AssignmentGridResource.ICO_IECPL_ALByteHeadSelected:
            case AssignmentGridResource.ICO_IECPL_ALByteSelected:
            case AssignmentGridResource.ICO_IECPL_ALByteSelectedUn:
            case AssignmentGridResource.ICO_IECPL_ALPointerSelected:
            case AssignmentGridResource.ICO_IECPL_ALPointerSelectedUn:
               icon = TryGetAssignmentIcon(attributeId);
               return icon;
            // With no browsable object there is no fallback icon, so unknown ids return null.
            default:
               return null;
         }
      }

      #endregion Internal Methods

      #region Private Methods - Internal

      /// <summary>
      /// Returns null for a missing id instead of throwing. Callers either return that null or pass
      /// it to the service's Merge as the overlay.
      /// </summary>
      private ImageResource TryGetProgramStructureIcon(string attributeId)
      {
         ImageResource icon;
         if (ProgramStructureIconList.TryGetValue(attributeId, out icon))
         {
            return icon;
         }
         return null;
      }

      /// <summary>
      /// Same lookup as TryGetProgramStructureIcon, against the assignment cache.
      /// </summary>
      private ImageResource TryGetAssignmentIcon(string attributeId)
      {
         ImageResource icon;
         if (AssignmentIconList.TryGetValue(attributeId, out icon))
         {
            return icon;
         }
         return null;
      }

      #endregion Private Methods - Internal
   }
}
