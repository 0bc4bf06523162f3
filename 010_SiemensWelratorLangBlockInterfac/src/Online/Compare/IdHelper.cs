/*
 * Builds identifier strings by prefixing a name with a tag chosen from the edit reason, so that
 * deletions, insertions and modifications of the same name give distinct ids.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;

namespace Siemens.Welrator.Lang.BlockInterface.Online.Compare
{
    internal static class IdHelper
    {
         #region consts

        private const string 
            m_SourceStr = "ID_SOURCE_",
            m_TargetStr = "ID_TARGET_",
            m_ModifyStr = "ID_CHANGE_",
            m_NotComparableStr = m_ModifyStr,
            m_IdStr = "ID_";

         #endregion


        /// <summary>
        /// A helper method to generate the correct id representation
        /// </summary>
        public static string Gen(string name, EditReason reason)
        {
            switch(reason)
            {
                case EditReason.Delete:
                    return m_SourceStr + name;
                case EditReason.Insert:
                    return m_TargetStr + name;
                case EditReason.Modify:
                    return m_ModifyStr + name;
                // NotComparableValue shares the modify prefix, so it gives the same id as Modify;
                // for example, name "A" yields "ID_CHANGE_A" for both.
                case EditReason.NotComparableValue:
                    return m_NotComparableStr + name;
                default:
                    return m_IdStr + name;
            }
        }
    }
}
