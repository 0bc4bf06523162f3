using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Openness
{
    /// <summary>
    /// Gives the IM port service of a port for the openness interface.
    /// </summary>
    internal interface IOpenessImPortFactory
    {
        IAcfImPort GetOpennessImPortService(IConfigBase sourcePort);
    }
}
