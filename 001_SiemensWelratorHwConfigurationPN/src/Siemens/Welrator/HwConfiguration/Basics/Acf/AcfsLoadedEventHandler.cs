/*
 * Declares the signature of handlers told that an object's ACFs are loaded.
 */
namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    public delegate void AcfsLoadedEventHandler(object sender, AcfsLoadedEventArgs eventArgs);
}
