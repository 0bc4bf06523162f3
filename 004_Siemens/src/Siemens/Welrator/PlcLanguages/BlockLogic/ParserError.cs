/*
 * Turns parser and block-logic errors into feedback-context messages, counts them, and takes over
 * the error reporting of its yy_lol base. Numbered parser errors pass through yy_err_vreport or
 * LogError to OnError, which builds the argument list, the message id and the error column, logs
 * the message and raises SetError. The overloads that take a string id log directly. The logging
 * paths add to the base's warning and error totals, and OnError stops reporting once those totals
 * pass 600. Input must be attached before any report, because line numbers and column text are
 * read from it.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.PLRegEx;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public sealed class ParserError : yy_lol.yy_err_dflt_obj, IErrorLogger
    {
        /// <summary>
        /// When null, OnError logs nothing, and yy_err_vreport hands errors found in the table to
        /// the base reporter instead.
        /// </summary>
        public IFeedbackContext FeedbackContext { get; set; }

        /// <summary>
        /// Supplies the current buffer's line number, the current parser state's echo strings and
        /// the lexer to abort, so it must be set before any error is reported.
        /// </summary>
        internal ParserInputContext Input { get; set; }

        /// <summary>
        /// Chooses whether OnError puts a formatted header or a raw line number first in the
        /// message arguments, and whether LogError(uid, ...) moves the line counter.
        /// </summary>
        internal bool Incremental
        {
            get { return m_Incremental; }
            set { m_Incremental = value; }
        }

        private bool m_Incremental;

        private FatalErrorRedir m_FatalErrorRedir;

        /// <summary>
        /// append to feedback context's DisplayStrategy
        /// </summary>
        public DisplayStrategy ErrorDisplayStrategy { get; set; }

        private string BatchErrorHeader
        {
            // Loaded from resources the first time it is used and cached after that; it is
            // formatted with the line number and the column.
            get { return m_BatchErrorHeader ?? (m_BatchErrorHeader = BlockLogicResource.GetMenuString("BatchErrorHeaderResX", new object[0])); }
        }

        public LanguageEventArgs[] ErrorMessages
        {
            get { throw new NotSupportedException(); }
        }

        public System.Collections.Generic.IList<LanguageEventArgs> EventArgs
        {
            get { throw new NotSupportedException(); }
        }

        public IFeedbackContext GeneralFeedbackContext
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public event Siemens.Welrator.PlcLanguages.PLInterface.ErrReportIncremental SetError;

        /// <summary>
        /// Called only by the constructor. Errors start in batch mode with no display, and the
        /// redirect object is installed so that fatal errors raised by the base go through
        /// FatalErrorRedir.
        /// </summary>
        private void init()
        {
            m_FatalErrorRedir = new FatalErrorRedir(this);
            this.yy_this_err_fatal_error_redir_obj = m_FatalErrorRedir;
            this.m_Incremental = false;
            this.ErrorDisplayStrategy = DisplayStrategy.NoDisplay;
            this.m_ErrorColumns = new List<int>();
        }

        public ParserError(yy_lol.yy_errmsg_dflt_ptr[] yy_new_err_tbl, int yy_new_err_tbl_max)
            : base(yy_new_err_tbl, yy_new_err_tbl_max)
        {
            init();
        }

        /// <summary>
        /// Returns the columns of the error within line of error
        /// </summary>
        public int[] GetAndClearErrorColumns()
        {
            // Null rather than an empty array when no column has been recorded. Otherwise the list
            // is copied and emptied, so a second call returns null until OnError records another
            // column.
            if (this.m_ErrorColumns.Count == 0)
                return null;
            int[] arr = this.m_ErrorColumns.ToArray();
            this.m_ErrorColumns.Clear();
            return arr;
        }



        public void LogError(int yy_err_num, int lineNumber, params object[] yy_err_args)
        {
            OnError(yy_err_num, lineNumber, yy_err_args);
        }

        private void OnError(int yy_err_num, int lineNumber, params object[] yy_err_args)
        {
            if (yy_err_args == null)
                throw new ArgumentNullException("yy_err_args");

            // The combined total is counted by UpdateMessageCounts and
            // ImportBlockInterfaceMessage. Beyond 600, further errors are dropped without a
            // message or an event.
            var errCount = yy_err_total_warnings_found() + yy_err_total_errors_found();
            if (errCount > 600)
            {
                return;
            }

            ErrorLogger.ReplaceNullWithEmptyString(yy_err_args);
            ErrorLogger.EscapeStrings(yy_err_args);

            // Slot 0 of feed_err_args is kept free for the header or line number, and the caller's
            // arguments are shifted up by one.
            if ((FeedbackContext != null) && (yy_err_num > 0))
            {
                object[] feed_err_args = new object[yy_err_args.Length + 1];
                yy_err_args.CopyTo(feed_err_args, 1);
                int issueColumn = 0;
                ILocationNavigator echoNav = null;
                string[] echoStrings = Input.ParserContext.NowState.GetStrings();
                // The column is the total length of the text echoed so far by the parser state.
                // For example, echo strings "ab" and "cde" give column 5.
                for (int i = 0; i < echoStrings.Length; i++)
                    issueColumn += echoStrings[i].Length;
                m_ErrorColumns.Add(issueColumn);

                // A lineNumber of -1 means the current buffer's line is used.
                if (!(Incremental))
                {
                    var feedbackMessage = String.Format(this.BatchErrorHeader,
                                                        (lineNumber == -1) ? Input.yy_inp_cur_buf().yy_buf_lineno() : lineNumber,
                                                        issueColumn);
                    feed_err_args[0] = feedbackMessage;
                    echoNav = new TextLocationNavigator(new MultiLanguageString(feedbackMessage));
                }
                else
                {
                    //the only place which surely can't be changed is here - otherwise the line navigation
                    // won't work anymore
                    feed_err_args[0] = (lineNumber == -1) ? Input.yy_inp_cur_buf().yy_buf_lineno() : lineNumber;
                }

                string messageId;
                // Low numbers are shifted above 4096 and written in hex. For example, error 5
                // becomes 4101, which is 0x1005, giving "BL_PARSE_1005".
                if (yy_err_num < 4096)
                {
                    messageId = "BL_PARSE_" + (yy_err_num + 4096).ToString("X");
                }
                else if (!BlockLogicErrorConverter.TryGetString((BlockLogicError)yy_err_num, out messageId))
                {
                    // An unknown block-logic error is not logged, counted or raised as an event,
                    // but its column has already been added to m_ErrorColumns.
                    return;
                }

                var cellParams = new MessageCellParameters(echoNav, null, true, feed_err_args);
                var cell = FeedbackContext.Log("FeedbackBlocklogic", messageId, this.ErrorDisplayStrategy, cellParams);
                // If the context returns no cell, the message class is taken from an ErrorInfo
                // built from the same number and arguments.
                this.UpdateMessageCounts(((cell != null) ? cell.FeedbackMessageClass : new ErrorInfo(0, (BlockLogicError)yy_err_num, yy_err_args).MessageClass));

                // The event carries the current buffer's line, not the lineNumber argument.
                this.FireLanguageEvent(cell, Input.yy_inp_cur_buf().yy_buf_lineno());
            }
        }

        public void LogError(ErrorInfo errorInfo)
        {
            LogError(errorInfo.UId, errorInfo.BlockLogicError, errorInfo.Params);
        }

        public void LogError(int uid, BlockLogicError blockLogicError, params object[] err_args)
        {
            if (err_args == null)
                throw new ArgumentNullException("err_args");

            ErrorLogger.ReplaceNullWithEmptyString(err_args);
            ErrorLogger.EscapeStrings(err_args);

            // The uid is written into the buffer's line counter, so messages built later in
            // incremental mode show that uid as their line.
            if (Incremental)          //Be careful! This makes sense only in incremental compile:
                Input.yy_inp_cur_buf().yy_buf_lineno(uid);     // set linecounter to uid ("netnumber -1")

            //delete the first error args element (if identical to uid)
            //(replaces the error number in the table!)
            if ((err_args.Length > 1) && (err_args[0] is int) && (Convert.ToInt32(err_args[0]) == uid))
            {
                object[] tmp = new object[err_args.Length - 1];
                for (int i = 0; i < tmp.Length; i++)
                    tmp[i] = err_args[i + 1];
                err_args = tmp;
            }


            // Nothing is reported while no input is attached.
            if (Input.yy_inp_attached())
            {
                int coreErrorNumber = (int)blockLogicError;
                yy_err_report(coreErrorNumber, err_args);
            }
        }

        public void LogError(string messageId, params object[] err_args)
        {
            if (err_args == null)
                throw new ArgumentNullException("err_args");

            ErrorLogger.ReplaceNullWithEmptyString(err_args);
            ErrorLogger.EscapeStrings(err_args);

            IMessageCell msgCell = null;
            if (this.FeedbackContext != null)
            {
                var cellParams = new MessageCellParameters(null, null, true, err_args);
                msgCell = this.FeedbackContext.Log("FeedbackBlocklogic", messageId, this.ErrorDisplayStrategy, cellParams);
                if (msgCell != null)
                    this.UpdateMessageCounts(msgCell.FeedbackMessageClass);
            }

            // Raised even without a feedback context, and then the event carries a null message.
            this.FireLanguageEvent(msgCell, Input.yy_inp_cur_buf().yy_buf_lineno());
        }

        public void LogError(int uid, string messageId, params object[] err_args)
        {
            // The three arguments select the internal serviceId overload with the default service
            // id.
            this.LogError("FeedbackBlocklogic", messageId, err_args);
        }

        internal void LogError(string serviceId, string messageId, params object[] err_args)
        {
            if (messageId == null)
                throw new ArgumentNullException("messageId", "The string must not be null!");

            if (err_args == null)
                throw new ArgumentNullException("err_args");

            // Message BL_CHECK_1028 is suppressed while an AWL import context is active.
            if (messageId == "BL_CHECK_1028" && ActionContextOfInterface<AwlImportContext, IImportContext>.IsActive)
                return;

            ErrorLogger.ReplaceNullWithEmptyString(err_args);
            ErrorLogger.EscapeStrings(err_args);

            IMessageCell msgCell = null;
            if (this.FeedbackContext != null)
            {
                var cellParams = new MessageCellParameters(null, null, true, err_args);
                msgCell = this.FeedbackContext.Log(serviceId, messageId, this.ErrorDisplayStrategy, cellParams);
                if (msgCell != null)
                    this.UpdateMessageCounts(msgCell.FeedbackMessageClass);
            }

            this.FireLanguageEvent(msgCell, Input.yy_inp_cur_buf().yy_buf_lineno());
        }

        /// <summary>
        /// A nested invocation's error is passed on as this parser's own errors are (SetError); the parser keeps no list of
        /// messages.
        /// </summary>
        public void ChildErrorReport(LanguageEventArgs e)
        {
            if (SetError != null)
                SetError(e);
        }

        /// <summary>
        /// Starts the counting anew: no errors, warnings or error columns found.
        /// </summary>
        public void Reset()
        {
            yy_err_total_errors_found(0);
            yy_err_total_warnings_found(0);
            m_ErrorColumns.Clear();
        }

        public void AddLocationNavigator(IBlock codeBlock, int netId)
        {
            // The parser keeps no messages (see ErrorMessages), so it has none to navigate from.
            throw new NotSupportedException();
        }

        private void UpdateMessageCounts(MessageClass mc)
        {
            // Only warnings, errors and fatal errors are counted; any other message class leaves
            // both totals unchanged.
            if (mc == MessageClass.Warning)
                yy_err_total_warnings_found(yy_err_total_warnings_found() + 1);
            else if (mc == MessageClass.FatalError || mc == MessageClass.Error)
                yy_err_total_errors_found(yy_err_total_errors_found() + 1);
        }

        private void FireLanguageEvent(IMessageCell cell, int lineNo)
        {
            LanguageEventArgs lea = new LanguageEventArgs();
            lea.ErrDesc = LanguageError.None;
            lea.UId = lineNo;
            lea.Message = cell;
            if (SetError != null)
                SetError(lea);
        }

        public override bool yy_err_vreport(int yy_err_num, params object[] yy_err_args)
        {
            int errorNumber = yy_err_num;
            //translate backtrack error code in unit number which should be unreachable counting error table
            if ((yy_err_num > 0) && (yy_err_num <= yy_err_num_psr_bktrk_mode_))
                //uses only lower 12 bit
                errorNumber = yy_err_num | 4096;

            //FeedbackContext == null was for til so short errors not really supported
            if ((FeedbackContext == null) && (yy_myerr_tbl_lookup.Getyy_errmsg_dflt_obj(errorNumber) != null)) 
            {
                //do add to the error table; but don't do a fatal error report
                //to not generate a fatal error
                yy_this_err_fatal_error_redir_obj = m_FatalErrorRedir;
                bool reported = base.yy_err_vreport(errorNumber, yy_err_args); //may produce errors!
                return reported;
            }

            OnError(yy_err_num, -1, yy_err_args);
            return true;
        }


        public override void yy_err_fatal_error()
        {
            Input.yy_inp_cur_lex().yy_lex_abort();
        }

        public override void yy_err_fatal_error(int yy_err_num)
        {
            // Reaching the maximum error count is reported as a message instead of aborting the
            // lexer.
            if (yy_err_num == yy_err_num_max_errs_) //too many errors
            {
                this.yy_err_vreport(yy_err_num_max_errs_, "300");  //"> 300 errors in file"
                return;
            }

            this.yy_err_fatal_error();
        }

        public override void yy_err_fatal_error(int yy_err_num, int yy_err_aux_num)
        {
            // With two numbers, only the maximum-errors case aborts; any other number is ignored.
            if (yy_err_num == yy_err_num_max_errs_) //too many errors
            {
                this.yy_err_fatal_error();
            }
        }

        public void ImportBlockInterfaceMessage(ICompileMessageInternal msg, int lineNo)
        {
            if (msg == null)
                throw new ArgumentNullException("msg", "The compile-message must not be null!");

            // Counting follows the message's own Warning and Error flags, and the cell must be
            // retrievable afterwards, or an InvalidOperationException is thrown.
            msg.AddTo(this.FeedbackContext, null);
            if (msg.Warning)
                yy_err_total_warnings_found(yy_err_total_warnings_found() + 1);
            else if (msg.Error)
                yy_err_total_errors_found(yy_err_total_errors_found() + 1);

            IMessageCell cell;
            if (!msg.TryGetMessageCell(this.FeedbackContext, out cell))
                throw new InvalidOperationException("failed to get message cell for message: " + msg.Description);

            this.FireLanguageEvent(cell, lineNo);
        }

        public string ServicId
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        private List<int> m_ErrorColumns;
        private string m_BatchErrorHeader;

        /// <summary>
        /// Its no-argument fatal-error handler does nothing, and it points back to the parent
        /// ParserError as the object that handles fatal errors.
        /// </summary>
        private class FatalErrorRedir : yy_lol.yy_err_fatal_error_redir_obj
        {
            internal FatalErrorRedir(ParserError parent)
                : base()
            {
                this.yy_this_err_how_to_fatal_error_ptr = parent;
            }
            public override void yy_err_fatal_error() { }
        }
    }//class

    [Serializable]
    public class ParserException : Exception
    {
        internal ParserException(string msg) : base(msg) { }
    }
}//namespace
