/*
 * Filters the devices in a project down to those offered as a test environment for library
 * versions. If at least one of the given versions is a ByCopyIECPLVersionLogicObject, it keeps
 * each device for which the helper resolves a controller target. Otherwise the result is an empty
 * list. The IDlc members are minimal and only hold the working context between Attach and Detach.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
   internal class TestEnvironmentProvider : ITestEnvironmentProvider, IDlc
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="TestEnvironmentProvider"/> class.
      /// </summary>
      public TestEnvironmentProvider()
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="TestEnvironmentProvider"/> class.
      /// </summary>
      /// <param name="libraryTypeHelperFacade">The library type helper.</param>
      public TestEnvironmentProvider(ILibraryTypeHelperFacade libraryTypeHelperFacade)
      {
         // Replaces the shared facade assigned by the property initializer, because initializers
         // run before the constructor body. The parameterless constructor keeps the shared
         // instance.
         LibraryTypeHelperFacade = libraryTypeHelperFacade;
      }

      /// <summary>
      /// Set by Attach, cleared by Detach, and exposed through IDlc.WorkingContext.
      /// </summary>
      IWorkingContext m_WorkingContext;

      /// <summary>
      /// Gets the library type helper.
      /// </summary>
      private ILibraryTypeHelperFacade LibraryTypeHelperFacade { get; } = Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes.LibraryTypeHelperFacade.Instance;

      /// <summary>
      /// Gets the supported devices for test environment.
      /// </summary>
      /// <param name="availableDevicesInProject">The available devices in project.</param>
      /// <param name="versionObjects">The version objects.</param>
      /// <returns>
      /// The IEnumerable&lt;IBrowsable&gt;.
      /// </returns>
      /// <exception cref="System.ArgumentNullException">
      /// availableDevicesInProject
      /// or
      /// versionObjects
      /// </exception>
      public IEnumerable<IBrowsable> GetSupportedDevicesForTestEnvironment(IEnumerable<IBrowsable> availableDevicesInProject, IEnumerable<IVersionObject> versionObjects)
      {
         // Both arguments are required, but empty sequences are allowed and give an empty list.
         if (availableDevicesInProject == null)
         {
            throw new ArgumentNullException("availableDevicesInProject");
         }

         if (versionObjects == null)
         {
            throw new ArgumentNullException("versionObjects");
         }

         IList<IBrowsable> returnList = new List<IBrowsable>();
         foreach (IVersionObject versionObject in versionObjects)
         {
            // The device scan runs at most once. The first by-copy version triggers it, and the
            // break then ends the outer loop, so several such versions add no duplicates. For
            // example, versions [other, byCopy, byCopy] with device A (has a controller target)
            // and device B (has none) give [A].
            if (versionObject is ByCopyIECPLVersionLogicObject)
            {
               foreach (IBrowsable deviceInstance in availableDevicesInProject)
               {
                  // Each device is cast to ICoreObject, so a browsable that is not a core object
                  // throws InvalidCastException.
                  ICoreObject controllerTarget = LibraryTypeHelperFacade.GetControllerTargetFromProjectDevice((ICoreObject)deviceInstance);
                  if (controllerTarget != null)
                  {
                     returnList.Add(deviceInstance);
                  }
               }

               break;
            }
         }

         return returnList;
      }

      #region IDlc-Members
      bool IDlc.Attach(IWorkingContext workingContext)
      {
         m_WorkingContext = workingContext;
         // Attach always reports success.
         return true;
      }

      void IDlc.PostAttach()
      {
      }

      void IDlc.PreDetach()
      {
      }

      void IDlc.Detach()
      {
         m_WorkingContext = null;
      }

      IDlc IDlc.Clone(IWorkingContext workingContext)
      {
         // Cloning yields no copy.
         return null;
      }

      PreDetachResults IDlc.CanUnload
      {
         // Unloading is never blocked.
         get { return PreDetachResults.OK; }
      }

      string IDlc.ClassName
      {
         // Reports the full name of the runtime type, so a subclass would report its own name.
         get { return GetType().FullName; }
      }

      IWorkingContext IDlc.WorkingContext
      {
         get { return m_WorkingContext; }
      }
      #endregion
   }
}
