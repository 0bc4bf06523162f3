/*
 * Wraps a core object and a failsafe object factory by passing both to the base class, with no
 * members of its own.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
  internal class FSWObjectLoadableBinary : FailsafeObjectBase
  {
    public FSWObjectLoadableBinary(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory)
      : base(coreObject, failsafeObjectFactory)
    { }
  }
}
