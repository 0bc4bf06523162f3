using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport
{
    /// <summary>
    /// The debug values of the text editor, as <see cref="DebugManager"/> keeps them: the values the
    /// <see cref="DebugValueAppender"/> requested, by uid and access mode, and the values the
    /// <see cref="DebugValueCollector"/> read, by uid, each with its age.
    /// </summary>
    internal sealed class DebugValueContainer : IDebugValueContainer, IDebugValueContainerForDebugValueCollector
    {
        private readonly Dictionary<KeyValuePair<int, DebugInfoAccessMode>, ITEDebugValue> m_AppendedValues =
            new Dictionary<KeyValuePair<int, DebugInfoAccessMode>, ITEDebugValue>();

        private readonly Dictionary<int, ITEDebugValue> m_CollectedValues = new Dictionary<int, ITEDebugValue>();

        /// <summary>Whether a value for the uid and access mode has been requested and is still held.</summary>
        public bool IsDebugValueActual(int uId, DebugInfoAccessMode accessMode)
        {
            return m_AppendedValues.ContainsKey(new KeyValuePair<int, DebugInfoAccessMode>(uId, accessMode));
        }

        /// <summary>Keeps the value requested for the uid and access mode.</summary>
        public void AddDebugValue(int uId, DebugInfoAccessMode accessMode, ITEDebugValue debugValue)
        {
            m_AppendedValues[new KeyValuePair<int, DebugInfoAccessMode>(uId, accessMode)] = debugValue;
        }

        /// <summary>
        /// The value to show for the uid and access mode: the requested one, else the collected one of the
        /// uid; null when there is none.
        /// </summary>
        public ITEDebugValue GetDebugValue(int uId, DebugInfoAccessMode accessMode)
        {
            ITEDebugValue debugValue;
            if (m_AppendedValues.TryGetValue(new KeyValuePair<int, DebugInfoAccessMode>(uId, accessMode), out debugValue))
            {
                return debugValue;
            }

            ITEDebugValue collectedValue;
            m_CollectedValues.TryGetValue(uId, out collectedValue);
            return collectedValue;
        }

        /// <summary>Drops all values.</summary>
        public void CleanupDebugValues()
        {
            m_AppendedValues.Clear();
            m_CollectedValues.Clear();
        }

        public void AddDebugValue(int uId, ITEDebugValue debugValue)
        {
            m_CollectedValues[uId] = debugValue;
        }

        public void DeleteDebugValue(int uId)
        {
            m_CollectedValues.Remove(uId);
        }

        public void DeleteAllDebugValues()
        {
            m_CollectedValues.Clear();
        }

        public void SetAllDebugValueAgeToOne()
        {
            foreach (ITEDebugValue debugValue in m_CollectedValues.Values)
            {
                debugValue.Age = 1;
            }
        }
    }
}
