/*
 * Stored form of an ident container: payloads and FILC meta data with their versions, the next
 * free part id, the part mapping strategy, and its XML parts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;


namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   internal interface IManagerStorageObject
   {
      String ContextProviderGuid { get; set; }

      Stream FilcMetaPayload { get; set; }

      Version FilcMetaPayloadVersion { get; set; }

      XmlPartId NextFreePartId { get; set; }

      String PartMappingStrategy { get; set; }

      Stream PayLoad { get; set; }

      Version PayLoadVersion { get; set; }

      IEnumerable<IPartStorageObject> GetParts();

      /// <summary>
      /// Creates an index-to-object link store for one relation identifier.
      /// </summary>
      ILinkAbstraction CreateLinkAbstraction(RelationIdentifier relationId);

      void ResetCrossTargetCopyFlag();

      string InternalDebugIdentification { get; }

      IPartStorageObject CreatePart(XmlPartId id);
   }

}
