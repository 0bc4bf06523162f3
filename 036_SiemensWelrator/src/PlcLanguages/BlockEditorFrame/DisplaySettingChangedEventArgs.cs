namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    using System;

    public class DisplaySettingChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Name of the setting
        /// </summary>
        private string m_Name;
        /// <summary>
        /// New value of the setting
        /// </summary>
        private object m_Value;

        public DisplaySettingChangedEventArgs(string name, object value)
        {
            // Value is passed as object and may be null; listeners must cast to the setting's
            // type.
            this.m_Name = name;
            this.m_Value = value;
        }

        /// <summary>
        /// Name of the setting
        /// </summary>
        public string Name
        {
            get
            {
                return this.m_Name;
            }
        }

        /// <summary>
        /// New value of the setting
        /// </summary>
        public object Value
        {
            get
            {
                return this.m_Value;
            }
        }
    }

}
