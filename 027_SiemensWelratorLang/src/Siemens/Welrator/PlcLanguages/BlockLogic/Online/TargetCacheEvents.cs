/*
 * Declares an event handler delegate with the standard sender and EventArgs signature for changes
 * to a target cache dictionary.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    public delegate void TargetCacheDictionaryChangedEventHandler(object sender, EventArgs e);
}
