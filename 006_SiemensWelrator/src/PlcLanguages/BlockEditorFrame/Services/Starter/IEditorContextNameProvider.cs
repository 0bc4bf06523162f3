/*
 * Builds multi-language context names for editors: one from a single core object, and one for a
 * compare editor from its source and target objects.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    public interface IEditorContextNameProvider
    {
        MultiLanguageString CreateEditorContextName(ICoreObject coreObject);

        MultiLanguageString CreateCompareEditorContextName(ICoreObject sourceCoreObject, ICoreObject targetCoreObject);
    }
}
