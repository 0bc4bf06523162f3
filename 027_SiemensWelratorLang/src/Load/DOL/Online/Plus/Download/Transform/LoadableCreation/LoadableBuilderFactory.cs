/*
 * Each CreateBuilder call returns a new LoadableBuilder, and every builder shares the one
 * IfrHashCalculator passed to the constructor. The null check means no builder can be created
 * without a calculator.
 */
using System;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.IfrHash;
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation
{
    internal class LoadableBuilderFactory : ILoadableBuilderFactory
    {
        private readonly IfrHashCalculator m_IfrHashCalculator;

        public LoadableBuilderFactory(IfrHashCalculator ifrHashCalculator)
        {
            if (ifrHashCalculator == null)
            {
                throw new ArgumentNullException("ifrHashCalculator");
            }
            m_IfrHashCalculator = ifrHashCalculator;
        }

        public ILoadableBuilder CreateBuilder()
        {
            return new LoadableBuilder(m_IfrHashCalculator);
        }
    }
}
