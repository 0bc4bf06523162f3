/*
 * Unit strategy for the controller's built-in unit: it has an empty name and looks up system
 * folders directly on the controller target core object through GetIepclFolder.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

using System;

namespace Siemens.Welrator.Lang.Load.DAC.GroupStructure
{
   internal class BuiltInUnitStrategy : IUnitStrategy
   {

      private readonly ICoreObject m_ControllerTarget;


      internal BuiltInUnitStrategy(ICoreObject controllerTarget)
      {
         m_ControllerTarget = controllerTarget ?? throw new ArgumentNullException(nameof(controllerTarget));
      }

      public string Name
      {
         get { return string.Empty; }
      }

      /// <summary>
      /// Uses the same lookup as GetSystemFolder but passes false as the flag; a null result
      /// reports the folder as missing.
      /// </summary>
      public bool FolderExists(string identifier)
      {
         return m_ControllerTarget.GetIepclFolder(identifier, false) != null;
      }


      public ICoreObject GetSystemFolder(string identifier)
      {
         return m_ControllerTarget.GetIepclFolder(identifier, true);
      }
   }
}
