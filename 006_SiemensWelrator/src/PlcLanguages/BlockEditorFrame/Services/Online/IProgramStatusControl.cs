/*
 * A program status control that can take the program job over for itself.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    public interface IProgramStatusControl
    {
        void StealProgramJob();
    }
}
