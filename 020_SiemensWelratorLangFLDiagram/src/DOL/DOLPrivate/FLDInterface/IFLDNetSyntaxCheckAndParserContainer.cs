using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    /// <summary>
    /// Container for Syntax check and Parser.
    /// </summary>
    internal interface IFLDNetSyntaxCheckAndParserContainer
    {
        /// <summary>
        /// Parser for content.
        /// </summary>
        DOL.NetElement.INetParser Parser
        {
            // Parser and SyntaxCheck are held together so that one Register call covers both.
            get;
        }

        /// <summary>
        /// Syntax Check
        /// </summary>
        ISyntaxCheckInternal SyntaxCheck
        {
            get;
        }

        /// <summary>
        /// Register this container at parent.
        /// </summary>
        /// <remarks>
        /// The Identmanager has to free some ressources after compiling. Call this method to register the instance to this manager.
        /// </remarks>
        IDisposable Register();

        /// <summary>
        /// Returns, if IEC 61131-3 Type Check is activated in FLG.
        /// </summary>
        /// <returns>True, if IEC 61131-3 Type Check is activated.</returns>
        bool GetIECTypeCheckInFLG();
    }
}
