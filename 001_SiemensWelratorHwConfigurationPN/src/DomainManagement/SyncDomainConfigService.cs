/*
 * Marks a sync domain as dirty whenever links on it are created or deleted, both on the update
 * path and on the write path. All four link hooks pass the object and the changed links to one
 * helper. The helper acts only on objects whose Subtype attribute identifies a sync domain and
 * only when some links actually changed. It then loads a dirty flag component by name from the
 * project's working context and flags the domain, keyed by the hash code of its object id.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    /// <summary>
    /// The config service to care for changes in ParameterSets.
    /// </summary>
    public class SyncDomainConfigService : ConfigServiceBase<SyncDomainConfigService>
    {      
      /// <inheritdoc/>
      public override void OnLinkCreatedForUpdateBL(ObjectId objectId, ICoreObject coreObject, string tag,
          IChangedLinks changedLinks)
      {
          IncreasePnSlcCounter(coreObject, changedLinks);
      }
      /// <inheritdoc/>
      public override void OnLinkCreatedForWrite(ObjectId objectId, ICoreObject coreObject, string tag,
          IChangedLinks changedLinks)
      {
          IncreasePnSlcCounter(coreObject, changedLinks);
      }
      /// <inheritdoc/>
      public override void OnLinkDeletedForUpdateBL(ObjectId objectId, ICoreObject coreObject, string tag,
          IChangedLinks changedLinks)
      {
          IncreasePnSlcCounter(coreObject, changedLinks);
      }
      /// <inheritdoc/>
      public override void OnLinkDeletedForWrite(ObjectId objectId, ICoreObject coreObject, string tag,
          IChangedLinks changedLinks)
      {
          IncreasePnSlcCounter(coreObject, changedLinks);
      }

      /// <summary>
      /// increase the SlcManager count if Sync Domain was changed
      /// </summary>
      /// <param name="coreObject"></param>
      private void IncreasePnSlcCounter(ICoreObject coreObject, IChangedLinks changedLinks)
      {
         // A null object, or one that is not a sync domain, is ignored.
         if( coreObject != null && IsSyncDomain( coreObject ) )
         {
            // An empty or null changed-links collection leaves the domain clean.
            if( changedLinks != null && changedLinks.Count > 0 )
            {
               IDlc projectDlc = coreObject.Persistence.ProjectContext as IDlc;
               if( projectDlc != null )
               {
                  // The project context serves only to reach the working context's loader. The
                  // loaded component is then used through its IDomainDirtyFlag interface.
                  projectDlc = projectDlc.WorkingContext.DlcManager.Load( "Siemens.Simatic.HwConfiguration.PNFunctions.Common.DomainDirtyFlagDlc" ) as IDlc;
                  ((IDomainDirtyFlag)projectDlc).SetDomainDirty( coreObject.Id.GetHashCode() );
               }
            }
         }
      }

      private bool IsSyncDomain( ICoreObject coreObject )
      {
         var found = false;

         // The decision rests only on the string form of the Subtype attribute. A missing
         // attribute counts as not a sync domain.
         var attribute = AttributeUtilities.GetAttribute(coreObject, "Siemens.Automation.ObjectFrame.ICoreAttributes", "Subtype");
         if (attribute != null && attribute.ToString() == "Internal.SyncDomain")
            found = true;

         return found;
      }

   }
}
