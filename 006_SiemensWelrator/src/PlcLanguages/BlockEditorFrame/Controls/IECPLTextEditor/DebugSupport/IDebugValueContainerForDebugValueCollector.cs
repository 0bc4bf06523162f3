using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport
{
    /// <summary>The debug value container as the debug value collector fills it: values by uid, each with an age.</summary>
    public interface IDebugValueContainerForDebugValueCollector
    {
        void AddDebugValue(int uId, ITEDebugValue debugValue);

        void DeleteDebugValue(int uId);

        void DeleteAllDebugValues();

        /// <summary>Marks every value as one cycle old (values read again get age zero).</summary>
        void SetAllDebugValueAgeToOne();
    }
}
