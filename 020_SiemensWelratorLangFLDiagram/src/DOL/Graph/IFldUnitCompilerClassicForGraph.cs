/*
 * A unit compiler for a graph net that is also an IFLDNetToCheck. It takes an error logger, then
 * either reads XML or creates an empty net with a graph coil gate. After that it checks,
 * enumerates and counts elements, and compiles through separate steps that each return a bool.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Graph
{
    public interface IFldUnitCompilerClassicForGraph : IFLDNetToCheck
    {
        void SetErrorLogger(IErrorLogger errorLogger);

        // xml
        bool ReadXml();

        bool CreateNewEmptyFLDNetForGraph(int netRefid, int netUId, GateType graphCoil);

        bool Check();

        /// <summary>
        /// Takes an array of UIds, so several DI elements can be removed in one call.
        /// </summary>
        void RemoveDIElementWithUId(int[] uIdsOfDIElementsToRemove);

        IEnumerable<IPartForGraph> GetPartEnumerator();

        IEnumerable<IReferenceForGraph> GetReferenceEnumerator();

        IEnumerable<ILabelForGraph> GetLabelEnumerator();

        ProgrammingLanguage GetProgrammingLanguage();

        void UpdateInstructionLocationsForCompile();

        int GetPartCount();

        int GetWireCount();

        int GetReferenceCount();

        bool CompileToAwl();

        bool CreateDIClassic();

        bool CompileAwl();

        bool UpdateMake();
    }
}
