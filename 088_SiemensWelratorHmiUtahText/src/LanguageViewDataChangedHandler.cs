/*
 * Declares the callback signature that receives a sender and LanguageEventArgs.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
    internal delegate void LanguageViewDataChangedHandler(object sender, LanguageEventArgs args);
}
