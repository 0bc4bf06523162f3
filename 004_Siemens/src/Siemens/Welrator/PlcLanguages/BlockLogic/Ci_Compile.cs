using Siemens.Automation.ObjectFrame.Containers;
using Siemens.Automation.ObjectFrame.Factories;
using Siemens.Automation.FrameworkExtensions.Compatibility;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.LLangExt.DOLInternal;
using Siemens.Welrator.Lang.Toolbox.Extensions;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.Lang.Platform.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
}
