using System.Collections;
using Siemens.Welrator.Hmi.Utah.GraphX;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    public partial class ButtonInfos
    {
        /// <summary>
        /// Puts the entries in the order of the edited buttons, checked as they are shown. A
        /// separator (id -1) of the value becomes an added separator entry; the known buttons
        /// the value lacks follow unchecked, in their standard order. Unknown ids are skipped.
        /// </summary>
        public void FillButtonInfoList(IList value)
        {
            ArrayList standard = this.InitializeButtonList();
            ArrayList filled = new ArrayList();
            this.cntSeperator = 0;
            if (value != null)
            {
                foreach (object entry in value)
                {
                    if (!(entry is ToolbarButton button))
                    {
                        continue;
                    }
                    if (button.Id == -1)
                    {
                        this.cntSeperator++;
                        ButtonInfo separator = new ButtonInfo();
                        separator.Name = seperatorName + this.cntSeperator.ToString();
                        separator.Text = separator.Name;
                        separator.Id = -1;
                        separator.Checked = button.IsVisible;
                        filled.Add(separator);
                        continue;
                    }
                    for (int i = 0; i < standard.Count; i++)
                    {
                        ButtonInfo info = (ButtonInfo)standard[i];
                        if (info.Id == button.Id)
                        {
                            info.Checked = button.IsVisible;
                            filled.Add(info);
                            standard.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
            // The standard separator entry stays first among the rest, so one can always be added.
            foreach (ButtonInfo rest in standard)
            {
                rest.Checked = false;
                filled.Add(rest);
            }
            this.buttons = filled;
        }
    }
}
