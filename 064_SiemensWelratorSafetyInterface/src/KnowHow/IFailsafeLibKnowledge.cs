/*
 * Lists the failsafe libraries and looks up a block's version GUID per CPU, and library elements
 * per target family and version.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    // description of a failsafe libraries
    public interface IFailsafeLibKnowledge
    {
        string GetVersionGuid(IFCpu fCpu, string blockName);
		IEnumerable<IFailsafeLibDescr> Libraries { get; }

		List<ILibElementInfo> GetLibElements(string targetFamily, string version);
    }
}
