/*
 * Handles library operations for instances that are user type data. It treats blocks derived from
 * system as client blocks and, on release, collects the extra objects they need. For each
 * FB/FC/MFB dependency of the instance, it resolves the block. If the helper reports that block as
 * derived from system, it adds the block and, by recursion, the DerivesTo targets of the data
 * types reached through DependsOn links. Most of the other members return empty, null or false, or
 * do nothing. IsClientBlock and the collection code need LibraryTypeHelper, which OnPostAttach
 * sets to the shared facade instance.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
   class HandleSystemDataTypeSpecificObjects : AbstractDlc, IHandleClientSpecificObjects, IHandleSystemDataTypeAdditionalObjects
   {
      /// <summary>
      /// Fixed client identifier, returned through ClientID.
      /// </summary>
      private static readonly Guid s_ClientGuid = new Guid("{E8EF660C-8AC8-46d8-ACE5-56B29D9602FF}");

      Guid IHandleClientSpecificObjects.ClientID { get { return s_ClientGuid; } }
      /// <summary>
      /// Reports the ObjectHandling role value converted to uint.
      /// </summary>
      uint IHandleClientSpecificObjects.Role { get { return Convert.ToUInt32(Role.ObjectHandling); } }

      protected override void OnPostAttach()
      {
         base.OnPostAttach();

         // LibraryTypeHelper is null until this runs, and any helper assigned through the setter
         // before attachment is replaced here.
         LibraryTypeHelper = LibraryTypeHelperFacade.Instance;
      }

      #region IHandleClientSpecificObjects

      /// <summary>
      /// The public setter allows a different ILibraryTypeHelperFacade to be set after attachment.
      /// </summary>
      public ILibraryTypeHelperFacade LibraryTypeHelper { get; set; }

      string IHandleClientSpecificObjects.GetSuggestedName(ICoreObject visiblePart)
      {
         // No suggested name is offered, whatever the visible part is.
         return string.Empty;
      }

      bool IHandleClientSpecificObjects.IsClientBlock(ICoreObject blockCoreObject)
      {
         // A block counts as a client block exactly when the helper reports it as derived from
         // system.
         if (LibraryTypeHelper.IsDerivedFromSystem(blockCoreObject))
         {
            return true;
         }

         return false;
      }

      ICoreObject IHandleClientSpecificObjects.GetClientProgramFolder(ICoreObject controllerTarget)
      {
         return null;
      }

      bool IHandleClientSpecificObjects.IsResponsible(ICoreObject instanceCoreObject)  
      {
         // A null instance raises an exception instead of being treated as not handled.
         if (instanceCoreObject == null)
         {
            throw new ArgumentNullException("instanceCoreObject");
         }

         // Responsibility is limited to instances whose core object is user type data.
         if (instanceCoreObject.IsUserTypeData())
         {
            return true;
         }

         return false;
      }
      #endregion

      #region IHandleClientSpecificObjectsBase 

      IEnumerable<ICoreObject> IHandleClientSpecificObjectsBase.GetAdditionalObjectsForRelease(ICoreObject instanceCoreObject)
      {
         // The cast is needed because GetAdditionalSystemDataTypeObjects is implemented explicitly
         // and cannot be called by name on this.
         return (this as IHandleSystemDataTypeAdditionalObjects).GetAdditionalSystemDataTypeObjects(instanceCoreObject);
      }

      IEnumerable<ICoreObject> IHandleClientSpecificObjectsBase.GetAdditionalObjectsForPlcUpdate(ICoreObject coreObject)
      {
         // A PLC update brings no additional objects.
         return Enumerable.Empty<ICoreObject>();
      }

      void IHandleClientSpecificObjectsBase.AfterCreateVersionContent(ICoreObject copyInstanceCoreObject )  
      {
      }

      void IHandleClientSpecificObjectsBase.AfterCreateInstance(ICoreObject instanceCoreObject, IEnumerable<ICoreObject> additionalCoreObjects)  
      {
      }

      void IHandleClientSpecificObjectsBase.RelinkInstanceWithAdditionalObjects(ICoreObject instanceCoreObject, IEnumerable<ICoreObject> additionalCoreObjects)  
      {
      }

      bool IHandleClientSpecificObjectsBase.CanInstantiateAdditionalObject(ICoreObject controllerTarget, ICoreObject additionalObject)
      {
         // This handler never instantiates additional objects.
         return false;
      }

      bool IHandleClientSpecificObjectsBase.HasTypeLibraryClientSpecificUsage(ICoreObject sourceObject)
      {
         return false;
      }

      bool IHandleClientSpecificObjectsBase.UpdateTypeLibraryClientSpecificUsages(ICoreObject sourceObject, ICoreObject targetObject)
      {
         return false;
      }
      #endregion

      IEnumerable<ICoreObject> IHandleSystemDataTypeAdditionalObjects.GetAdditionalSystemDataTypeObjects(ICoreObject instanceCoreObject)
      {
         var additionalObjects = new System.Collections.Generic.List<ICoreObject>();

         // Each dependency is resolved to a block. Dependencies that resolve to null are skipped
         // by the check below.
         foreach ( TypeLibElementDependency dependency in LibraryTypeHelper .GetFbFcMfbIdents (instanceCoreObject ))
         {
            ICoreObject blockCoreObject = this.LibraryTypeHelper .GetBlock (dependency);

            // The out parameter receives the library type data object whose DependsOn links are
            // walked for nested data types.
            if ( blockCoreObject != null  && LibraryTypeHelper .IsDerivedFromSystem (blockCoreObject, out ICoreObject iecplLibTypDataCoreObject ))
            {
               additionalObjects.Add(blockCoreObject);

               additionalObjects.AddRange(GetNestedSDTObjects(iecplLibTypDataCoreObject));  
            }
         }

         // Distinct drops objects reached along several paths. For example, two blocks that depend
         // on the same data type produce that type's DerivesTo target only once.
         return additionalObjects.Distinct ();
      }

      private List<ICoreObject> GetNestedSDTObjects (ICoreObject iecplLibTypDataCoreObject)  
      {
         var nestedObjects = new System.Collections.Generic.List<ICoreObject>();

         // Data types that the given object depends on. At deeper levels of the recursion, these
         // are the DependsOn links of a data type.
         ICoreObjectCollection col = iecplLibTypDataCoreObject.GetLinkedObjects(IECPLLibraryTypeData.DependsOn );

         foreach ( ICoreObject dataTypeCo in col )
         {
            // The DerivesTo target is added only when the data type has such a link.
            ICoreObject sdtCo = dataTypeCo.GetFirstLinkedObject(CoreObject.DerivesTo );
            if (sdtCo != null)
            {
               nestedObjects.Add(sdtCo);
            }

            // The recursion goes into every data type, whether or not it had a DerivesTo target,
            // so the depth follows the DependsOn chain.
            nestedObjects.AddRange(GetNestedSDTObjects(dataTypeCo));
         }

         return nestedObjects;
      }
   }
}
