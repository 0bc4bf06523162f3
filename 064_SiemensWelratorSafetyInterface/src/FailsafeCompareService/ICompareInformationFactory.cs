/*
 * Builds typed compare information for folders, blocks, arbitrary pairs and quick online-offline
 * comparisons, each carrying the given standard detail text.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

 namespace Siemens.Welrator.Safety.Interface.FailsafeCompareService 
{
    internal interface ICompareInformationFactory
    {
        /// <summary>
        /// The right side is given as an id together with a root core object, not as a core object
        /// of its own.
        /// </summary>
        ICompareInformation<ICpuBase> CreateFolderCompareInformation(ICoreObject leftCoreObject, object rightObjectId, ICoreObject rightRoot, MultiLanguageString standardDetailstext);
        ICompareInformation<IOfflineBlockBase> CreateBlockCompareInformation(ICoreObject leftCoreObject, ICoreObject rightCoreObject, MultiLanguageString standardDetailstext);
        ICompareInformation<TCompare> CreateGeneralCompareInformation<TCompare>(TCompare left, TCompare right, MultiLanguageString standardDetailstext);
        ICompareInformation<ICpuBase> CreateQuickCompareInformation(IFCpu fCpu, IUnspecificOnlineCpu onlineCpu, MultiLanguageString standardDetailstext);
    }
}
