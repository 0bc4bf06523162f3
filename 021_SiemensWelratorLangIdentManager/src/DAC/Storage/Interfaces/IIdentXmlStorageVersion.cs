/*
 * Supplies the storage Version that IIdentServiceProvider's XML service lookups take.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   internal interface IIdentXmlStorageVersion
   {
      Version StorageVersion { get; }
   }
}
