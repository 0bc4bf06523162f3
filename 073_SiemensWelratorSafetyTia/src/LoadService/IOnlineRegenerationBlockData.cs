/*
 * Read-only data for one block in online regeneration: the F block, its use in the F program, its
 * relevance for certification, its interface signature and its test library flag.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface IOnlineRegenerationBlockData
    {
        IFBlock FBlock { get; }
        bool UsedInFProgram { get; }
        bool RelevantForCertification { get; }
        uint InterfaceSignature { get; }
        bool IsInTestLibraryType { get; }
    }
}
