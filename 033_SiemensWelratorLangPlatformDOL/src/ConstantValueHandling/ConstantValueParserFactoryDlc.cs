/*
 * Wraps a lazily built constant value parser factory in a DLC and forwards each of its three
 * parser creation calls to it. The inner factory is created from the bootstrap on first access
 * while the DLC is attached, and it is dropped in PreDetach, so an access after attaching again
 * builds a new one.
 */
using Siemens.Welrator.Lang.Infrastructure.DI.ConstantValueHandling;
using Siemens.Welrator.Lang.Platform.DOLInternal.ConstantValueHandling;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Platform.DOL.ConstantValueHandling
{
    internal class ConstantValueParserFactoryDlc : DlcBase, IConstantValueParserFactory
    {

        private IConstantValueParserFactory m_Factory;
        private IConstantValueParserFactory ConstantValueParserFactory
        {
            get
            {
                // The factory is built at most once per attachment. While the DLC is not attached
                // nothing is created, and the cached field is returned as it stands.
                if (IsAttached && m_Factory == null)
                {
                    m_Factory = ConstantValueParserFactoryBootstrap.CreateConstantValueParserFactory();
                }
                return m_Factory;
            }
        }

        public IConstantValueParser CreateConstantValueParser()
        {
            return ConstantValueParserFactory.CreateConstantValueParser();
        }

        public IConstantValueParser CreateConstantValueParserWithTIACommonParser()
        {
            return ConstantValueParserFactory.CreateConstantValueParserWithTIACommonParser();
        }

        public IConstantValueParser CreateConstantValueParserWithIECCommonParser()
        {
            return ConstantValueParserFactory.CreateConstantValueParserWithIECCommonParser();
        }



        protected override void PreDetach()
        {
            m_Factory = null;
            base.PreDetach();
        }
    }
}
