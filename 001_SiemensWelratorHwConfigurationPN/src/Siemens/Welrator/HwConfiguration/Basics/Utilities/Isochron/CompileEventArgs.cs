/*
 * Event data for ICompileCommandExtension.CompileFinished; it carries no values.
 */
using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron
{
    public class CompileEventArgs : EventArgs
    {
    }
}
