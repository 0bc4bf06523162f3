/*
 * Declares the check run before an upload. Init takes an id together with the command, message
 * path factory, headline, connection, process state and load data. CheckBeforeUpload takes an id
 * of its own. Dispose is declared as a plain member rather than inherited from IDisposable.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.NameService;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Upload
{
    /// <summary>
    /// The check before upload, as its users call it.
    /// </summary>
    public interface ICheckBeforeUpload
    {
        void CheckBeforeUpload(int id);

        void Dispose();

        void Init(int id, ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnection loadConnection, IDomainServiceProcessState domainServiceProcessState, ILoadData loadData);
    }
}
