/*
 * Maps the V11 FLD content interface onto V12. The factory builds the V12 content from a
 * current-format writer and wraps it, and AddNet wraps each V12 net. Done flushes the held net's
 * buffered V11 data into V12 and then finishes the V12 content, so it must come after all data has
 * been added through the net.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11
{
    internal class FLDFromV11 : BaseFromV11, IExchangeFLDContentV11
    {
        #region members

        private IExchangeFLDContentV12 m_FLDContent;
        private NetFromV11 m_NetContent;

        #endregion

        #region construction

        /// <summary>
        /// Private, so instances come only from Create.
        /// </summary>
        private FLDFromV11(IExchangeFLDContentV12 fLDContent, IDependency dependency)
            : base(dependency)
        {
            if (fLDContent == null) { throw new ArgumentNullException("fLDContent"); }

            m_FLDContent = fLDContent;
        }

        #endregion

        #region factory

        public static IExchangeFLDContentV11 Create(IExchangeFLDContentCurrent netWriter, IDependency dependency, out Func<bool> contentHasBeenChanged)
        {
            // Error feedback is passed as a lambda, so the V12 dependency reads
            // dependency.ErrorFeedback each time it asks rather than once here;
            // contentHasBeenChanged comes straight from the V12 factory.
            return new FLDFromV11(
                FLDFromV12.Create(
                    netWriter,
                    new DependencyFromV12(dependency.IdentManager, dependency.GateLib,
                        () => dependency.ErrorFeedback, dependency.CompileUnit),
                    out contentHasBeenChanged),
                dependency);
        }

        #endregion

        #region IExchangeFLDContentV11 Members

        public IExchangeNetV11 AddNet()
        {
            m_NetContent = new NetFromV11(m_FLDContent.AddNet(), Dependency);
            return m_NetContent;
        }

        public bool Done()
        {
            bool success = true;

            // With no net added, nothing is flushed, the V12 content's Done is not called and true
            // is returned.
            if (m_NetContent != null)
            {
                success &= ((IUpdateAndFlushData)m_NetContent).UpdateAndFlushData();

                success &= success & m_FLDContent.Done();
            }

            return success;
        }

        #endregion
    }
}
