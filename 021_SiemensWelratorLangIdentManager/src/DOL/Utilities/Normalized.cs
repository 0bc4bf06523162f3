/*
 * Holds a default XRef location name as a static readonly field, which, unlike a const, is read at
 * run time rather than copied into referencing assemblies.
 */
using Siemens.Automation.XRef.BL;
using Siemens.Automation.XRef.BL.DataReader.Providers;
using Siemens.Welrator.Lang.IdentManager.DOL.Factory.XRef;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using Siemens.Welrator.Lang.IdentManager.DOL.Xref.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Utilities
{
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

    internal static class Normalized
    {
        public static readonly string IIdentXRefLocation_DefaultName = "_IIdentDefaultXRefLocation";
    }
}
