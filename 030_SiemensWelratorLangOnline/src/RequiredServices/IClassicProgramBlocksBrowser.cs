/*
 * Signals browse requests by raising BrowsingRequested with the classic controller target
 * concerned.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    internal interface IClassicProgramBlocksBrowser
    {
        event Action<ISwControllerClassicTarget> BrowsingRequested;
    }
}
