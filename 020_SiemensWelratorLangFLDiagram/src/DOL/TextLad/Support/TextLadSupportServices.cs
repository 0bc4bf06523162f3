/*
 * Implements TextLadSupport.IServices for one compile unit, which must not be null. Each create or
 * get call builds a new object, while the export stack creator is made once in the constructor and
 * shared by all calls.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.TextLad;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Support
{
    internal class TextLadSupportServices : TextLadSupport.IServices
    {
        public TextLadSupportServices(ICompileUnit compileUnit)
        {
            CompileUnit = compileUnit ?? throw new ArgumentNullException(nameof(compileUnit));
            TextLadExportStackCreator = new TextLadExportStackCreator();
        }

        public ICompileUnit CompileUnit { get; }

        public ITextLadExportStackCreator TextLadExportStackCreator { get; }

        public IFLDNet CreateFldNet()
        {
            // The net starts with ProgrammingLanguage.Unknown; TextLadSupport.TryExport sets the
            // real language from the compile unit after creating it.
            return new Net(CompileUnit, ProgrammingLanguage.Unknown);
        }

        public ITextLadErrorObject CreateErrorObject(IErrorFeedback errorFeedback)
        {
            return new TextLadErrorObject(new TextLadErrorObjectServices(CompileUnit, errorFeedback));
        }

        public ITextLadExportPreChecker GetTextLadPreChecker(bool supportAnyLadAndAnyFbd, ITextLadErrorLogger errorLogger)
        {
            // true selects the checker for any LAD and FBD variant, false the default
            // TextLadExportPreChecker.
            if(supportAnyLadAndAnyFbd)
            {
                return new TextLadExportPreCheckerAnyLadFbd(CompileUnit, errorLogger);
            }
            
            return new TextLadExportPreChecker(CompileUnit, errorLogger);
        }
    }
}
