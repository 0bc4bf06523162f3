/*
 * Gives a part mapping all XML parts, the ident container storage object, part id allocation, a
 * reorganization flag, the mapping options and a data stream.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;


namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   internal interface IPartMappingContext
   {
      IEnumerable<IIdentXmlPart> GetAllParts();

      XmlPartId AssignNewXmlPartId();

      IManagerStorageObject IdentContainer { get; }

      XmlPartId NextFreeXmlPartId { get; }

      Boolean NeedsReorg { get; }

      String PartMappingOpts { get; }

      Stream GetDataContainer();
   }
}
