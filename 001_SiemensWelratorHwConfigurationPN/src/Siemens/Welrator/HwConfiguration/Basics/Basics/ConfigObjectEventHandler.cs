/*
 * Declares the handler type for events that carry ConfigObjectEventArgs.
 */
namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    public delegate void ConfigObjectEventHandler(object sender, ConfigObjectEventArgs e);
}
