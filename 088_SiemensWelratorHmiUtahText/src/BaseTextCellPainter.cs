/*
 * Paints grid cells whose content refers to text translations. Before painting, the text is
 * coloured blue when the translation for the cell's column reports Valid, and otherwise takes the
 * grid's fore colour. When the cell's text is read for display, each line break becomes a single
 * marker character, so multi-line text shows on one line. A static helper rethrows out-of-memory
 * and stack-overflow exceptions and writes every other exception to the log file.
 */
using System;
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Enumerators;
using System.Drawing.Printing;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    public class BaseTextCellPainter : UITypeCellPainter
    {
        private const char CRLF = '\xB6'; //¶

        public BaseTextCellPainter(IContext context)
            : base(context)
        {
        }


        public BaseTextCellPainter(IContext context, object prototypeObject, string memberName)
            : base(context, prototypeObject, memberName)
        {
        }

        // is override to check exception which are not to be catched by system
        internal static void CheckRethrowGlobalExceptions(object sender, System.Exception ex)
        {
            // Only these two exception types leave the helper; every other exception is logged and
            // the caller continues.
            if (ex is System.OutOfMemoryException
                | ex is System.StackOverflowException)
            {
                throw ex;
            }
            else
            {
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(sender, ex);
            }
        }

        protected override void InitializeOnPaint()
        {
            base.InitializeOnPaint();
            // If any link from cell to column identifier is missing, the colour stays as the base
            // initialization set it.
            if (null != this.AssociatedCell
                    && null != this.AssociatedCell.CellData
                    && null != this.AssociatedCell.CellData.Content
                    && null != this.AssociatedCell.AssociatedColumn
                    && null != this.AssociatedCell.AssociatedColumn.Identifier
                    )
            {
                try
                {
                    ITextTranslation baseText = this.AssociatedCell.CellData.Content.ReferringObject as ITextTranslation;
                    if (null == baseText)
                    {
                        // Content that does not implement ITextTranslation keeps the base colour.
                        return;
                    }
                    else
                    {
                        if (TextTranslationStatus.Valid ==
                           baseText.GetTextTranslationStatus(this.AssociatedCell.AssociatedColumn.Identifier))
                        {
                            this.ForeColor = Color.Blue;
                        }
                        else
                        {
                            // Anything other than Valid falls back to the grid's own fore colour,
                            // so only valid translations stand out.
                            this.ForeColor = this.associatedGrid.ForeColor;
                        }
                    }

                }
                catch (System.SystemException ex)
                {
                    // A system exception from the status query is logged, and painting goes on
                    // with whatever colour was set.
                    TextSnapInDebug.LogException(this, ex);
                }
            }
        }

        public override string ReadCellDataToString()
        {
            string text = base.ReadCellDataToString();
            // Line breaks are collapsed only in the display string; the stored cell data is not
            // changed here.
            text = this.ReplaceCRLF(text);

            return text;
        }

        protected string ReplaceCRLF(string text)
        {
            // The pair is replaced first so that each "\r\n" yields one marker; replacing "\r" and
            // "\n" first would give two. For example, "a\r\nb\nc" becomes "a¶b¶c".
            if (-1 != text.IndexOf("\r\n"))
            {
                text = text.Replace("\r\n", CRLF.ToString());
            }
            if (-1 != text.IndexOf("\r"))
            {
                text = text.Replace("\r", CRLF.ToString());
            }
            if (-1 != text.IndexOf("\n"))
            {
                text = text.Replace("\n", CRLF.ToString());
            }

            return text;
        }
    }
}
