using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    /// <summary>
    /// Interface for <IFLDNet/>, to update Identifier-Information.
    /// </summary>
    internal interface IFLDNetIdentEventHandler: IDisposable
    {
        /// <summary>
        /// Property,, is true, if Network was modified by handler
        /// </summary>
        bool NetWasModified { get; }
    }
}
