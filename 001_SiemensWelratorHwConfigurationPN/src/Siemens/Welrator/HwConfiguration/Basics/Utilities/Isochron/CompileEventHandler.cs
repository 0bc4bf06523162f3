/*
 * Handler signature for CompileFinished, taking the sender and empty CompileEventArgs.
 */
namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron
{
    public delegate void CompileEventHandler(object sender, CompileEventArgs e);
}
