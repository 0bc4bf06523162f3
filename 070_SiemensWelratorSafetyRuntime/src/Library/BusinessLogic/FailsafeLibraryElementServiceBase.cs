/*
 * Abstract base that holds the library business-logic factory for derived services. It rejects a
 * null factory at construction, so derived members can use it without checking.
 */
using System;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Runtime.Library.Factories;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
  internal abstract class FailsafeLibraryElementServiceBase
  {
    protected IFailsafeLibraryBlFactory FailsafeLibraryBlFactory { get; }

    protected FailsafeLibraryElementServiceBase(IFailsafeLibraryBlFactory failsafeLibraryBlFactory)
    {
      if (failsafeLibraryBlFactory == null)
      {
        throw new ArgumentNullException(nameof(failsafeLibraryBlFactory));
      }

      FailsafeLibraryBlFactory = failsafeLibraryBlFactory;
    }
  }
}
