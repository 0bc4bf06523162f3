using Siemens.Automation.Basics.Licensing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using System;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using DotLib = Siemens.Welrator.Lang.Toolbox.DotLib;
using DOLTypeSystem = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

// ReSharper disable once CheckNamespace
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Instruction profile business logic
    /// </summary>
    public interface IInstructionProfileBusinessLogic : IBusinessLogicObject
    {
        /// <summary>
        /// Occurs when [profile changed].
        /// </summary>
        event EventHandler<ProfileChangedEventArgs> ProfileChanged;
    }
}
