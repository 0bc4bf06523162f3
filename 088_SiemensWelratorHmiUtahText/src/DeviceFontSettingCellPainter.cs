/*
 * Binds grid cells to online-language objects and paints them as check boxes.
 * OnlineLanguageAttribute reads whether its referring object is live, meaning not a prototype and
 * not deleted. On write it toggles that object, either creating it through the manager held in
 * onlineLanguageInfo or deleting it. The same live check, together with a language-count limit,
 * chooses the cell's drawing state. OnlineLanguageCellPainter lets the base painter draw first,
 * then asks the cell's content attribute for that state and overlays a centered check box for the
 * two check-box states.
 */
using System;
using System.Drawing;

using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// Lets code in this assembly, or in subclasses, replace the object that a cell attribute reads
    /// from and writes to after construction, through SetReferringObject.
    /// </summary>
    public class DeviceFontSettingAttribute : ObjectAttribute
    {
        public DeviceFontSettingAttribute(object obj, String membername)
            : base(obj, membername)
        {
        }

        protected internal void SetReferringObject(object obj)
        {
            base.referringObject = obj;
        }
        
    }
    
    /// <summary>
    /// The CellPainter used to enable selecting OnlineLanguage checkbox 
    /// 
    /// CellPainter has the following three Mode:
    ///     1. CheckBox(onlineLanguage had been created) .
    ///     2. CheckBox(onlineLanguage had NOT been created). This Mode is only available for Online Cultures.
    ///     3. Plain String
    ///     
    /// </summary>
    public class OnlineLanguageCellPainter : CellPainter
    {
        public OnlineLanguageCellPainter()
        {
        }

        /// <summary>
        /// Draws the base cell first, then overlays the check box on the same Graphics. If any link
        /// from cell to data to content is null, or the content is another attribute type, the base
        /// drawing is returned unchanged.
        /// </summary>
        public override Graphics OnPaint(object sender, CellPaintEventArgs e)
        {

            Graphics gfx = base.OnPaint(sender, e);
            Cell associatedCell = base.AssociatedCell;
            if (associatedCell != null)
            {
                CellDescription cellData = associatedCell.CellData;
                if (cellData != null)
                {
                    ObjectAttribute content = cellData.Content;
                    if (content != null)
                    {
                        OnlineLanguageAttribute onlineLanguage = content as OnlineLanguageAttribute;
                        if (onlineLanguage != null)
                        {
                            // The Plain state adds nothing, so only cells whose language exists or
                            // can still be created get a box.
                            CellDrawingState state = onlineLanguage.GetCellDrawingState();
                            if (state == CellDrawingState.CheckedCheckBox || state == CellDrawingState.UnCheckedCheckBox)
                            {
                                Cell.CellStyles style = base.AssociatedCell.CellStyle;
                                int checkBoxSize = 13;
                                // Only the width and height of the usable rectangle are used, not
                                // its X and Y. For a 40 by 20 area the center is (20, 10), and
                                // integer 13 / 2 is 6, so the box is at x = 20 - 6 - 2 = 12 and y
                                // = 10 - 6 - 1 = 3, sized 13 by 13.
                                Point centerPoint = new Point(base.UsableRectangle.Width / 2, base.UsableRectangle.Height / 2);
                                Rectangle checkBoxRect = new Rectangle(centerPoint.X - checkBoxSize / 2 - 2, centerPoint.Y - checkBoxSize / 2 - 1, checkBoxSize, checkBoxSize);

                                System.Windows.Forms.ButtonState buttonState = (state == CellDrawingState.CheckedCheckBox) ? System.Windows.Forms.ButtonState.Checked : System.Windows.Forms.ButtonState.Normal;

                                // Any cell restriction adds Inactive, so the box is drawn greyed
                                // while still showing its checked or normal look.
                                if (base.AssociatedCell.CellData.CellRestriction != CellDescription.CellRestrictions.None)
                                {
                                    buttonState |= System.Windows.Forms.ButtonState.Inactive;
                                }

                                System.Windows.Forms.ControlPaint.DrawCheckBox(gfx, checkBoxRect, buttonState);
                            }
                        }
                    }
                }
            }

            return gfx;
        }

        public override String ToString()
        {
            // Describes the painter by its grid, or by fixed text when no grid is attached.
            if (base.AssociatedGrid == null)
            {
                return "There is no Control instance";
            }
            return base.AssociatedGrid.ToString();
        }
    }

    public class OnlineLanguageAttribute : DeviceFontSettingAttribute
    {
        /// <summary>
        /// Supplies the manager and folder handle used to create a language, plus the collection
        /// and limit that CanCreateOnlineLanguage compares.
        /// </summary>
        private OnlineLanguageInfo onlineLanguageInfo;

        public OnlineLanguageAttribute(Common.Base.IHmiObject iHmiOnlineLanguage, String memberName, OnlineLanguageInfo onlineLanguageInfo)
            : base(iHmiOnlineLanguage, memberName)
        {
            this.onlineLanguageInfo = onlineLanguageInfo;
        }

        /// <summary>
        /// Returns true only when the referring object is an IHmiObject that also implements
        /// IHmiObjectState and is neither a prototype nor deleted. Any other object, or null, reads
        /// as false.
        /// </summary>
        public override object ReadAttribute()
        {
            bool returnValue = false;

            Common.Base.IHmiObject onlineLanguage = base.referringObject as Common.Base.IHmiObject;
            if (onlineLanguage != null)
            {
                Common.Base.IHmiObjectState iState = onlineLanguage as Common.Base.IHmiObjectState;
                if (iState != null && !iState.Prototype && !iState.Deleted)
                {
                    returnValue = true;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Ignores the passed value and toggles instead. A prototype becomes a real language named
        /// by memberName, but only when the limit allows it and memberName is a culture name. Any
        /// non-prototype object is deleted. A SystemException from either call is logged, not
        /// rethrown.
        /// </summary>
        public override void WriteAttribute(object obj)
        {
            try
            {
                Common.Base.IHmiObject onlineLanguage = base.referringObject as Common.Base.IHmiObject;
                if (onlineLanguage != null)
                {
                    Common.Base.IHmiObjectState iState = onlineLanguage as Common.Base.IHmiObjectState;
                    if (iState != null)
                    {
                        if (iState.Prototype)
                        {
                            if (CanCreateOnlineLanguage && CultureInfoX.IsCultureName(base.memberName))
                            {
                                onlineLanguageInfo.manager.CreateHmiObject(onlineLanguageInfo.folderHandle, base.memberName);
                            }
                        }
                        else
                        {
                            onlineLanguage.Delete();
                        }
                    }
                }
            }
            catch (SystemException ex)
            {
                LanguageSnapinDebug.LogException(this, ex);
            }
        }

        /// <summary>
        /// Uses the same live check as ReadAttribute to return CheckedCheckBox. An object that is
        /// not live shows UnCheckedCheckBox only while another language may still be created, and
        /// Plain otherwise. A referring object that is not an IHmiObject is always Plain.
        /// </summary>
        internal CellDrawingState GetCellDrawingState()
        {
            CellDrawingState state = CellDrawingState.Plain;
            Common.Base.IHmiObject onlineLanguage = base.referringObject as Common.Base.IHmiObject;
            if (onlineLanguage != null)
            {
                Common.Base.IHmiObjectState iState = onlineLanguage as Common.Base.IHmiObjectState;
                if (iState != null && !iState.Prototype && !iState.Deleted)
                {
                    state = CellDrawingState.CheckedCheckBox;
                }
                else if (CanCreateOnlineLanguage)
                {
                    state = CellDrawingState.UnCheckedCheckBox;
                }
            }
            return state;
        }

        private bool CanCreateOnlineLanguage
        {
            get
            {
                // A limit of -1 means unlimited. With a limit of 3 and 3 languages in the
                // collection, 3 < 3 is false, so creation is refused and the cell paints plain.
                return onlineLanguageInfo.numOfOnlienLanguages == -1 || onlineLanguageInfo.collection.Count < onlineLanguageInfo.numOfOnlienLanguages;
            }
        }
    }
}
