/*
 * Wraps an external dependency so that Get returns its ICoreObject.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   internal interface IExternalObject
   {
      ICoreObject Get();
   }
}
