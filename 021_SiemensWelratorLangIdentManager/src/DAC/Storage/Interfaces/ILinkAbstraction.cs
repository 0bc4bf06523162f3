/*
 * Maps external objects to integer indexes: lookup by object, adding it (which returns its index),
 * removal, and access by index.
 */
using System;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   internal interface ILinkAbstraction
   {
      Boolean TryGetIndexOfObject(IExternalObject externalObject, out int index);

      int AddObject(IExternalObject externalObject);

      void RemoveObject(IExternalObject externalObject);

      IExternalObject this[int index] { get; }
   }
}
