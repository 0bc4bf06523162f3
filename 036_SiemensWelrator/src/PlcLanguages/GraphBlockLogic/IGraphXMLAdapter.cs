/*
 * Adapts a sequence XML container, optionally using temporary step and transition names; Init
 * takes the code block.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    public interface IGraphXMLAdapter
    {
        void Init(ICodeBlock codeBlock);
        void AdaptXML(SequenceExternalXmlContainer xmlContainer, bool useTempStepAndTransNames);
    }
}
