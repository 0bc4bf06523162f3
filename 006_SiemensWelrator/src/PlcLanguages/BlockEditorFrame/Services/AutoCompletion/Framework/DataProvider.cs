using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// The sources of the data blocks, code blocks, tags and constants that auto-completion offers.
    /// </summary>
    internal abstract class DataProvider
    {
        protected abstract IDataSource<IDataBlock> GetDataBlockSource();

        protected abstract IDataSource<IBlock> GetCodeBlockSource();

        protected abstract IDataSource<IBLTag> GetTagSource();

        protected abstract IDataSource<IBLTag> GetConstantsSource();
    }
}
