/*
 * Flags enumeration of seven single-bit behaviours from 1 to 64 plus None at 0, so one value can
 * hold several; for example Adopt | GoInside is 3.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    [Flags]
    public enum FinishingBehaviour
    {
        None = 0,
        Adopt = 1,
        GoInside = 2,
        TakeIndex = 4,
        DerefIntermediate = 8,
        DerefAndAdopt = 16,
        DerefAndGoInside = 32,
        DerefAndTakeIndex = 64,
    }
}
