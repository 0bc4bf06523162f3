using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus.Features;
using Siemens.Welrator.PlcLanguages.ProgUnit.DOLInternal;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockLogic.DataFormatApi;
using Siemens.Welrator.Lang.BlockLogic.DataFormatApi.BinaryContent;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Resources;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Coc = Siemens.Welrator.PlcLanguages.Online.ConfiguredObjectContent;
using Olion = Siemens.Welrator.PlcLanguages.Online.OnlineIdOrNull;
using Siemens.Welrator.Lang.Toolbox;
using Srrd = Siemens.Welrator.PlcLanguages.Online.SymbolicResourceRelatedData;
using Siemens.Welrator.UoHw.Toolbox.SoftwareUnit;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies;
using Siemens.Welrator.Lang.BlockLogic.TIArchives.DOLExternal.DocumentService;
using Siemens.Welrator.Printing;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// Defines a contract for defining downloads
    /// </summary>
    internal interface IPlusCheckBeforeUnitDownload
    {
        /// <summary>
        /// Gets or sets the LoadContext.
        /// </summary>
        IPlusLoadContext LoadContext { get; set; }
        
        /// <summary>
        /// Gets the UnitLoadContext.
        /// </summary>
        IUnitLoadContext UnitLoadContext { get; }

        /// <summary>
        /// Checks for need compile.
        /// </summary>
        /// <param name="folderService">The folder service.</param>
        /// <param name="objectsToCompileList">The objects to compile list.</param>
        bool CheckForNeedCompile(IFolderService folderService, IList<NeedCompile> objectsToCompileList);

        /// <summary>
        /// Resolves the conflicts before download.
        /// </summary>
        void ResolveConflictsBeforeDownload(List<ISplSwUnit> unitsToCheckForDownload);

        /// <summary>
        /// Abstract method for checking the downloadconditions
        /// </summary>
        /// <param name="loadContext">The load context.</param>
        /// <param name="diff">The difference between offline and online content.</param>
        bool CheckConditions(IPlusLoadContext loadContext, IModelDiff diff);
        
        /// <summary>
        /// Adds an error message to the parentMessageCell
        /// </summary>
        void AddErrorMsg(string msgId, string[] parameter);
        
        /// <summary>
        /// Adds an error message to the parentMessageCell
        /// </summary>
        void AddErrorMsgExt(string msgId, string msgExtId, Dictionary<string, List<string>> nameInUnits);
    }
}
