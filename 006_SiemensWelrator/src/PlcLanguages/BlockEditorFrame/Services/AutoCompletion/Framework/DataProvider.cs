using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// The sources of the data blocks, code blocks, tags and constants that auto-completion offers, all of one
    /// controller target; a derived provider narrows them (e.g. to a program unit).
    /// </summary>
    internal class DataProvider
    {
        private readonly ICoreObject m_ControllerTarget;

        public DataProvider(ICoreObject controllerTarget)
        {
            m_ControllerTarget = controllerTarget;
        }

        public IDataSource<IDataBlock> DataBlocks => GetDataBlockSource();

        public IDataSource<IBlock> CodeBlocks => GetCodeBlockSource();

        /// <summary>
        /// Method blocks are code blocks; a filter picks the methods of one class.
        /// </summary>
        public IDataSource<IBlock> MethodBlocks => GetCodeBlockSource();

        public IDataSource<IBLTag> Tags => GetTagSource();

        public IDataSource<IBLTag> Constants => GetConstantsSource();

        protected virtual IDataSource<IDataBlock> GetDataBlockSource()
        {
            return new DataBlockSource(m_ControllerTarget);
        }

        protected virtual IDataSource<IBlock> GetCodeBlockSource()
        {
            return new CodeBlockSource(m_ControllerTarget);
        }

        protected virtual IDataSource<IBLTag> GetTagSource()
        {
            return new TagSource(m_ControllerTarget);
        }

        protected virtual IDataSource<IBLTag> GetConstantsSource()
        {
            return new ConstantSource(m_ControllerTarget);
        }
    }
}
