/*
 * Joins IFailsafeConnection and IDisposable into one internal type, adding no members.
 */
namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer
{
    internal interface IDownUploadConnection : Siemens.Welrator.Safety.Interface.IFailsafeConnection, System.IDisposable
    {
    }
}
