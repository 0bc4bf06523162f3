using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  /// <summary>
  /// This class represents the list of all communications connected with an <see cref="IFCpu"/>.
  /// Because the underlying object structure of the communications can only be gotten via Falsafe info, we need to enumerate all
  /// links first, materialize the list and create all IFCommunications (which could be nested technology objects).
  /// This class takes over this utilities functions and pretends "normal" iteration.
  /// </summary>
  internal class FCommunications : IEnumerable<IFCommunication>
  {
    /// <summary>
    /// The links are queried again on each enumeration, so every enumeration gives a fresh snapshot
    /// and fresh communication objects.
    /// </summary>
    private readonly IFCpu m_FCpu;

    private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

    public FCommunications(IFCpu fCpu, IFailsafeObjectFactory failsafeObjectFactory)
    {
      if (fCpu == null)
      {
        throw new ArgumentNullException(nameof(fCpu));
      }

      if (failsafeObjectFactory == null)
      {
        throw new ArgumentNullException(nameof(failsafeObjectFactory));
      }

      this.m_FCpu = fCpu;
      this.m_FailsafeObjectFactory = failsafeObjectFactory;
    }

    public IEnumerator<IFCommunication> GetEnumerator()
    {
      // The linked objects are copied into a list and disposed before the factory runs. The second
      // ToList creates every IFCommunication when GetEnumerator is called, not lazily during
      // iteration.
      return
        this.m_FCpu.CpuModel.FailsafeInfoCore.GetLinkedObjects(FailsafeInfo.FailsafeInfoToFCommunication)
          .ToListAndDispose()
          .Select(t => this.m_FailsafeObjectFactory.Create<IFCommunication>(t))
          .ToList()
          .GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }
  }
}
