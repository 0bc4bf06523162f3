/*
 * Two input sources for the yy_lol lexer: one reads from a string and one reads from a file. Each
 * source builds a single ParserContext over itself and the mnemonic, and exposes it as ICiFileObj.
 * The file source overrides yy_inp_is_file to do several steps in order: open the file, wrap it in
 * a StreamReader, fill the first lexer buffer and set the line counter to 1. It returns false at
 * the first failed step.
 */
using System.Text;
using System.IO;

using Siemens.Automation.Basics.Serialize;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Common;
using Siemens.Automation.DomainServices.LibraryNg;
using Siemens.Automation.DomainServices.ParserLib;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class ParserStringContext :
        yy_lol.yy_inp_string_obj,
        ParserInputContext
    {
        private readonly ParserContext m_Context;

        public ParserStringContext(ParserError yy_err, Mnemonic mnemonic)
            : base(yy_err)
        {
            // The context gets a back-reference to this input object, so both share one lifetime.
            m_Context = new ParserContext(this, mnemonic);
        }

        public ICiFileObj ParserContext
        {
            get { return m_Context; }
        }
    }

    internal class ParserFileContext : yy_lol.yy_inp_cstream_obj, ParserInputContext
    {
        private readonly ParserContext m_Context;

        public ParserFileContext(ParserError yy_err, Mnemonic mnemonic)
            : base(yy_err)
        {
            m_Context = new ParserContext(this, mnemonic);
        }

        public override bool yy_inp_is_file(string yy_new_filename, FileAccess yy_open_mode)
        {
            if ((yy_buf_state & 1) != 0)
            {
                return false; // cannot read from a file that has EOF
            }

            if (yy_inp_open_buf() == false)
            {
                yy_inp_close(true);
                return false;
            }

            yy_inp_filename(yy_new_filename);

            // Write or read-write access locks the file exclusively; only read-only access lets
            // other readers open it at the same time.
            var accessMode = FileShare.None;
            if (FileAccess.Read == yy_open_mode)
            {
                accessMode = FileShare.Read;
            }

            // File.Open throws on a missing or locked file instead of returning null, so those
            // failures are caught and handled like a null stream.
            try
            {
                yy_cstream = System.IO.File.Open(yy_new_filename, FileMode.Open, yy_open_mode, accessMode);
            }
            catch (IOException)
            {
                yy_cstream = null;
            }
            if (yy_cstream == null)
            {
                yy_err_report(2, yy_new_filename);
                yy_inp_close(true);
                return false;
            }

            // FileEncoding is the fallback encoding, and byte order mark detection is enabled so a
            // BOM in the file overrides it. The reader's buffer matches the lexer buffer size.
            // FileEncoding must be set beforehand, since StreamReader rejects a null encoding.
            yy_cstream_reader = new StreamReader(yy_cstream, FileEncoding, true, yy_this_buf_obj.yy_buf_size());
            if (yy_cstream_reader == null)
            {
                yy_err_report(2, yy_new_filename);
                yy_inp_close(true);
                return false;
            }
            // The first read fills the lexer buffer from offset 0. The reader is not closed here
            // when setup fails.
            if (!yy_inp_open_buf_finish_setup(yy_cstream_reader.Read(yy_this_buf_obj.yy_buf_start(), 0, yy_this_buf_obj.yy_buf_size())))
            {
                return false;
            }

            ((yy_lol.yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_lineno(1);
            return true;
        }

        public ICiFileObj ParserContext
        {
            get { return m_Context; }
        }

        /// <summary>
        /// FileEncoding stays null until it is assigned, so it must be set before yy_inp_is_file is
        /// called.
        /// </summary>
        public Encoding FileEncoding { get; set; }
    }
}
