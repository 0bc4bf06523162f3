/*
 * Sets and returns the data it holds as a raw Byte array; it has no other members.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   internal interface IXmlPart_TestSupport
   {
      void SetData(Byte[] blob);

      Byte[] GetData();
   }
}
