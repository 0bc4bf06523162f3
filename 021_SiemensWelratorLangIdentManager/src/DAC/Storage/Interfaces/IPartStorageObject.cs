/*
 * Stored form of one XML part: its id, payload and meta streams with their versions, and deleting
 * or detaching it.
 */
using System;
using System.IO;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   internal interface IPartStorageObject
   {
      XmlPartId Id { get; set; }

      Stream Payload { get; set; }

      Version PayloadVersion { get; set; }

      Stream Meta { get; set; }

      Version MetaVersion { get; set; }

      Boolean IsDeleting { get; }

      Boolean Delete();

      void Detach();
   }
}
