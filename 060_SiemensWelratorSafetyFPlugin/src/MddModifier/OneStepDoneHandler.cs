/*
 * Declares a handler delegate taking a sender and plain EventArgs, so the event carries no further
 * data.
 */
using System;

namespace Siemens.Welrator.Safety.FPlugin.MddModifier
{
    public delegate void OneStepDoneHandler(Object sender, EventArgs e);
}
