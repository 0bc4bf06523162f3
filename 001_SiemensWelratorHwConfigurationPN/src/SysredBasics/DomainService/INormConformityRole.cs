/*
 * Role exposing one flag that tells whether the object is norm conform.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.DomainService
{
    internal interface INormConformityRole
    {
        bool NormConform { get; }
    }
}
