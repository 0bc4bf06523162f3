/*
 * Declares one strategy for producing declaration data as a read-only list; a selector picks the
 * strategy for each software target.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Welrator.Lang.Blocks.DACPrivate.DeclarationDataProvider;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Model;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Blocks.DAC.DeclarationDataProvider
{
    internal interface IDeclarationDataProviderStrategy
    {
        IReadOnlyList<DeclarationDataInfo> GetDeclarationData();
    }
}
