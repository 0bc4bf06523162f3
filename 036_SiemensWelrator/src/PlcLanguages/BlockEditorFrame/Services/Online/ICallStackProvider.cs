/*
 * Describes a call stack as a list of items, each carrying display text, a block class and number,
 * an offset and an item kind. A provider exposes that list, reports whether a call stack is
 * available and raises CallStackChanged when it changes. It also maps a block to the working
 * context that block's view should use.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    public enum CallStackItemType
    {
        Call,
        Statement,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        CallNode = 2,
        EnCallSubstitute = 3,
        ReturnNode = 4,
    }



    public interface ICallStackItem
    {
        string Text {
            get;
        }
        BlockClass BlockType {
            get;
        }
        int BlockNumber {
            get;
        }
        int Offset {
            get;
        }
        CallStackItemType ItemType {
            get;
        }
    }



    /// <summary>
    /// The provider is disposable, so whoever holds it is responsible for releasing it through
    /// Dispose.
    /// </summary>
    public interface ICallStackProvider : IDisposable
    {
        event EventHandler CallStackChanged;

        bool IsCallStackAvailable { get; }

        IList<ICallStackItem> CallStack { get; }

        IWorkingContext GetViewWorkingContext(IBlock block);
    }
}
