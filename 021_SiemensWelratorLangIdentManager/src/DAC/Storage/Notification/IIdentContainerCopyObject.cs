using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Consistency;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification
{
   /// <summary>
   /// Interface for the copy arguments of an identContainer.
   /// This interface is designed for future extensions in notification handling.
   /// Thus the copy operation only give a tuple of (targetObject, flags) back.
   /// The needed semantic for Ident is available due to availability of the 
   /// identContainer itself. For extensions the IIdentContainerCopyObject may
   /// get additional properties.
   /// </summary>
   internal interface IIdentContainerCopyObject
   {
      /// <summary>
      /// Indicates the copy category.
      /// </summary>
      Category Category { get; }

      /// <summary>
      /// Indicates the traget of the copy operation  (i.e: method flags).
      /// </summary>
      ICoreObject Target { get; }

      /// <summary>
      /// Indicates whether the target operation is performed inside the shared library
      /// calculating reference paths.
      /// </summary>
      Boolean InsideSystemLibrary { get; }
   }
}
