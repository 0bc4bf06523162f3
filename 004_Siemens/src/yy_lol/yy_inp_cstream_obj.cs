/// A cstream-based derivative of yy_inp_obj.

using System;
using System.Text;

namespace yy_lol {
    [System.CodeDom.Compiler.GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_inp_cstream_obj : yy_inp_obj, yy_inp_cstream_ptr {
        /// A pointer to a cstream.

        protected System.IO.Stream yy_cstream;

        /// A pointer to a cstream-based text reader.
        
        protected System.IO.TextReader yy_cstream_reader;   
        
        //
        // Constructors
        //

        // Default Constructor
        
        public yy_inp_cstream_obj() {
            yy_cstream = null;
            yy_cstream_reader = null;
        }

        // Custom Error Output Constructors
        
        public yy_inp_cstream_obj(yy_err_ptr yy_this_err_ptr)
            : base(yy_this_err_ptr) {
            yy_cstream = null;
            yy_cstream_reader = null;
        }

        public yy_inp_cstream_obj(yy_inp_ptr yy_this_inp_ptr)
            : base(yy_this_inp_ptr) {
            yy_cstream = null;
            yy_cstream_reader = null;
        }

        //
        // Implementation of class yy_inp_obj.
        //

        /// Fill the input buffer.
        ///
        /// An abstract virtual member function.

        public override void yy_inp_buf_fill() {
            if (yy_this_buf_obj.yy_buf_end()
                - yy_this_buf_obj.yy_buf_tkn_start()
                < (yy_this_buf_obj.yy_buf_size() >> 1)) {
                yy_this_buf_obj.yy_buf_wrap();
                yy_this_buf_obj.yy_buf_reset();
                yy_this_buf_obj.yy_buf_read(yy_this_buf_obj.yy_buf_end());
                int len = yy_cstream_reader.Read(
                    yy_this_buf_obj.yy_buf_start(),
                    yy_this_buf_obj.yy_buf_end(),
                    yy_this_buf_obj.yy_buf_size()
                    - yy_this_buf_obj.yy_buf_end()
                );
                if (len <= 0 && yy_cstream_reader.Peek() < 0) {
                    yy_this_buf_obj.yy_buf_eof_read(true);
                } else {
                    yy_this_buf_obj.yy_buf_end(yy_this_buf_obj.yy_buf_read() + len);
                    yy_this_buf_obj.yy_buf_wrap();
                    yy_this_buf_obj.yy_buf_reset();
                }
            } else if (yy_this_buf_obj.yy_buf_size() == 0) {
                yy_this_buf_obj.yy_buf_tkn_end(0);
                yy_this_buf_obj.yy_buf_read(0);
                yy_this_buf_obj.yy_buf_end(0);
                yy_this_buf_obj.yy_buf_eof_read(true);
            } else {
                yy_this_buf_obj.yy_buf_extend();
                yy_this_buf_obj.yy_buf_reset();
                yy_this_buf_obj.yy_buf_read(yy_this_buf_obj.yy_buf_end());
                int len = yy_cstream_reader.Read(
                    yy_this_buf_obj.yy_buf_start(),
                    yy_this_buf_obj.yy_buf_end(),
                    yy_this_buf_obj.yy_buf_size()
                    - yy_this_buf_obj.yy_buf_end());
                if (len <= 0 && yy_cstream_reader.Peek() < 0) {
                    yy_this_buf_obj.yy_buf_eof_read(true);
                } else {
                    yy_this_buf_obj.yy_buf_end(yy_this_buf_obj.yy_buf_read() + len);
                }
            }
        }

        /// Close the current input source and rewind to the previous
        /// input source if their is one.  The previous input source
        /// does not need to be freed since it is already active.
        
        public override bool yy_inp_close(bool yy_free_the_filename) {
            if (yy_cstream_reader != null) {
                if (yy_cstream_reader != System.Console.In) {
                    yy_cstream_reader.Close();
                }
                yy_cstream_reader = null;
            }
            if (yy_cstream != null) {
                yy_cstream.Close();
                yy_cstream = null;
            }
            if (!base.yy_inp_close(yy_free_the_filename)) {
                return false;
            }
            return true;
        }

        /// Get the current file position (from the beginning of the
        /// file).

        public override long yy_inp_cur_offset() {
            return yy_inp_cur_offset_as_cstreampos();
        }

        /// Get the current file position of the yy_buf_char'th
        /// character in the yy_buf_ptr buffer.
        
        public override long yy_inp_cur_offset(int yy_buf_char) {
            return yy_inp_cur_offset_as_cstreampos(yy_buf_char);
        }

        /// Dump an object of this type for debugging purposes to the
        /// given output port.
        
        public override void yy_inp_dmp(yy_err_ptr yy_new_err_obj,
                                        string yy_dmp_title) {
            if (yy_new_err_obj == null) {
                yy_new_err_obj = yy_err.yy_err_failsafe_obj();
            }
            if (yy_dmp_title != null) {
                yy_new_err_obj.yy_err_printf("TITLE: %s\n", yy_dmp_title);
            }
            yy_new_err_obj.yy_err_printf("cstream pointer: %d\n", yy_cstream);
            yy_new_err_obj.yy_err_printf("reader pointer: %d\n", yy_cstream_reader);
            base.yy_inp_dmp(yy_new_err_obj, null);
        }

        /// Given the name of a file, open it, if it's possible to open,
        /// and make it the source of the grammer; otherwise fail.

        public virtual bool yy_inp_is_file(string yy_new_filename,
                                           System.IO.FileAccess yy_open_mode) {
            if ((yy_buf_state & 1) != 0) {
                return false;
            }
            if (!yy_inp_open_buf()) {
                yy_inp_close(true);
                return false;
            }
            yy_inp_filename(yy_new_filename);
            yy_cstream = yy_cstream_try_open(yy_new_filename, yy_open_mode);
            if (yy_cstream == null) {
                yy_err_report(2,
                              yy_new_filename);
                yy_inp_close(true);
                return false;
            }
            yy_cstream_reader = new System.IO.StreamReader(yy_cstream, System.Text.Encoding.Default);
            if (yy_cstream_reader == null) {
                yy_err_report(2,
                              yy_new_filename);
                yy_inp_close(true);
                return false;
            }
            if (!yy_inp_open_buf_finish_setup(
                yy_cstream_reader.Read(
                    yy_this_buf_obj.yy_buf_start(),
                    0,
                    yy_this_buf_obj.yy_buf_size()
                    )
                )) {
                yy_inp_close(true);
                return false;
            }
            ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_lineno(1);
            return true;
        }

        public virtual bool yy_inp_is_file(string yy_new_filename) {
            return yy_inp_is_file(yy_new_filename, System.IO.FileAccess.Read);
        }

        private System.IO.Stream yy_cstream_try_open(string yy_name,
                                                     System.IO.FileAccess yy_open_mode) {
            try {
                return System.IO.File.Open(yy_name, System.IO.FileMode.Open,
                                           yy_open_mode);
            } catch (System.IO.IOException) {
                return null;
            } catch (System.UnauthorizedAccessException) {
                return null;
            }
        }

        /// Given the name of a file, open it, possibly after adding one
        /// of the given suffixes, if it's possible to open, and make it
        /// the source of the grammer; otherwise fail.

        public virtual bool yy_inp_is_file(string yy_new_filename,
                                           string[] yy_new_suffixes,
                                           System.IO.FileAccess yy_open_mode) {
            if ((yy_buf_state & 1) != 0) {
                return false;
            }
            if (!yy_inp_open_buf()) {
                yy_inp_close(true);
                return false;
            }
            yy_cstream = null;
            string yy_attempt_filename = yy_new_filename;
            int name_len = yy_new_filename.Length;
            for (int ix = 0;
                    yy_new_suffixes != null && yy_new_suffixes[ix] != null
                        && yy_new_suffixes[ix].Length != 0
                        && yy_new_suffixes[ix][0] != 0;
                    ix++) {
                if (yy_new_suffixes[ix].Length > name_len) {
                    name_len = yy_new_suffixes[ix].Length;
                }
            }
            int ix2 = 0;
            for (;
                    yy_cstream == null
                        && yy_new_suffixes != null
                        && yy_new_suffixes[ix2] != null
                        && yy_new_suffixes[ix2].Length != 0
                        && yy_new_suffixes[ix2][0] != 0;
                    ix2++) {
                yy_attempt_filename =
                    yy_new_filename + yy_new_suffixes[ix2];
              yy_cstream = yy_cstream_try_open(
                  yy_attempt_filename, yy_open_mode);
            }
            if (yy_cstream == null) {
                yy_attempt_filename = yy_new_filename;
                yy_cstream = yy_cstream_try_open(
                    yy_attempt_filename, yy_open_mode);
            }
            if (yy_cstream == null) {
                yy_err_report(2,
                              yy_attempt_filename);
                yy_inp_close(true);
                return false;
            }
            yy_cstream_reader = new System.IO.StreamReader(yy_cstream);
            if (yy_cstream_reader == null) {
                yy_err_report(2,
                              yy_new_filename);
                yy_inp_close(true);
                return false;
            }
            if (!yy_inp_open_buf_finish_setup(
                yy_cstream_reader.Read(yy_this_buf_obj.yy_buf_start(),
                                    0,
                                    yy_this_buf_obj.yy_buf_size()))) {
                yy_inp_close(true);
                return false;
            }
            ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_lineno(1);
            return true;
        }

        public virtual bool yy_inp_is_file(string yy_new_filename,
                                           string[] yy_new_suffixes) {
            return yy_inp_is_file(yy_new_filename, yy_new_suffixes, System.IO.FileAccess.Read);
        }

        /// Given the name of a file, open it, possibly after adding one
        /// of the given paths or suffixes, if it's possible to open,
        /// and make it the source of the grammer; otherwise fail.

        public virtual bool yy_inp_is_file(string yy_new_filename,
                                           string[] yy_new_suffixes,
                                           string[] yy_new_paths,
                                           System.IO.FileAccess yy_open_mode) {
            if ((yy_buf_state & 1) != 0) {
                return false;
            }
            if (!yy_inp_open_buf()) {
                yy_inp_close(true);
                return false;
            }
            yy_cstream = null;
            string yy_attempt_filename = yy_new_filename;
            int name_len = yy_new_filename.Length;
            int ix = 0;
            for (;
                    yy_new_suffixes != null
                        && yy_new_suffixes[ix] != null
                        && yy_new_suffixes[ix].Length != 0
                        && yy_new_suffixes[ix][0] != 0;
                    ix++) {
                if (yy_new_suffixes[ix].Length > name_len) {
                    name_len = yy_new_suffixes[ix].Length;
                }
            }
            ix = 0;
            int path_len = 0;
            for (;
                    yy_new_paths != null
                        && yy_new_paths[ix] != null
                        && yy_new_paths[ix].Length != 0
                        && yy_new_paths[ix][0] != 0;
                    ix++) {
                if (yy_new_paths[ix].Length > path_len) {
                    path_len = yy_new_paths[ix].Length;
                }
            }
            int iy;
            for (iy = 0;
                    yy_cstream == null
                        && yy_new_suffixes != null
                        && yy_new_suffixes[iy] != null
                        && yy_new_suffixes[iy].Length != 0
                        && yy_new_suffixes[iy][0] != 0;
                    iy++) {
                yy_attempt_filename =
                    yy_new_filename + yy_new_suffixes[iy];
              yy_cstream = yy_cstream_try_open(
                  yy_attempt_filename, yy_open_mode);
            }
            if (yy_cstream == null) {
                yy_attempt_filename = yy_new_filename;
                yy_cstream = yy_cstream_try_open(
                    yy_attempt_filename, yy_open_mode);
            }
            int iz;
            for (iz = 0;
                    yy_cstream == null
                        && yy_new_paths != null
                        && yy_new_paths[iz] != null
                        && yy_new_paths[iz].Length != 0
                        && yy_new_paths[iz][0] != 0;
                    iz++) {
                for (iy = 0;
                        yy_cstream == null
                            && yy_new_suffixes != null
                            && yy_new_suffixes[iy] != null
                            && yy_new_suffixes[iy].Length != 0
                            && yy_new_suffixes[iy][0] != 0;
                        iy++) {
                    yy_attempt_filename
                        = yy_new_paths[iz] + "/"
                        + yy_new_filename + yy_new_suffixes[iy];
                  yy_cstream = yy_cstream_try_open(
                      yy_attempt_filename, yy_open_mode);
                }
                if (yy_cstream == null) {
                    yy_attempt_filename
                        = yy_new_paths[iz] + "/"
                        + yy_new_filename;
                    yy_cstream = yy_cstream_try_open(
                        yy_attempt_filename, yy_open_mode);
                }
            }
            if (yy_cstream == null) {
                yy_err_report(2,
                              yy_attempt_filename);
                yy_inp_close(true);
                return false;
            }
            yy_cstream_reader = new System.IO.StreamReader(yy_cstream);
            if (yy_cstream_reader == null) {
                yy_err_report(2,
                              yy_new_filename);
                yy_inp_close(true);
                return false;
            }
            if (!yy_inp_open_buf_finish_setup(
                yy_cstream_reader.Read(yy_this_buf_obj.yy_buf_start(),
                                    0,
                                    yy_this_buf_obj.yy_buf_size())
                )) {
                yy_inp_close(true);
                return false;
            }
            ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_lineno(1);
            return true;
        }

        public virtual bool yy_inp_is_file(string yy_new_filename,
                                           string[] yy_new_suffixes,
                                           string[] yy_new_paths) {
            return yy_inp_is_file(yy_new_filename, yy_new_suffixes, yy_new_paths, System.IO.FileAccess.Read);
        }

        /// Set up to read from stdin.
        public virtual bool yy_inp_is_stdin() {
            if ((yy_buf_state & 1) != 0) {
                return false;
            }
            if (!yy_inp_open_buf()) {
                yy_inp_close(true);
                return false;
            }
            yy_inp_filename(null);
            yy_cstream = null;
            yy_cstream_reader = System.Console.In;
            if (yy_cstream_reader == null) {
                yy_err_report(2, "<stdin>");
                yy_inp_close(true);
                return false;
            }
            if (!yy_inp_open_buf_finish_setup(
                yy_cstream_reader.Read(yy_this_buf_obj.yy_buf_start(),
                                    0,
                                    yy_this_buf_obj.yy_buf_size()))) {
                yy_inp_close(true);
                return false;
            }
            ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_lineno(1);
            return true;
        }

        /// Given a preopened file pointer, make it the source of grammer
        /// for this instance; otherwise fail.

        public virtual bool yy_inp_is_opened_cstream(System.IO.Stream yy_new_cstream) {
            if ((yy_buf_state & 1) != 0) {
                return false;
            }
            if (!yy_inp_open_buf()) {
                yy_inp_close(true);
                return false;
            }
            yy_inp_filename(null);
            if (yy_new_cstream == null) {
                yy_err_report(2, "<cstream>");
                yy_inp_close(true);
                return false;
            }
            yy_cstream = yy_new_cstream;
            yy_cstream_reader = new System.IO.StreamReader(yy_cstream);
            if (yy_cstream_reader == null) {
                yy_err_report(2, "<cstream>");
                yy_inp_close(true);
                return false;
            }
            if (!yy_inp_open_buf_finish_setup(
                yy_cstream_reader.Read(yy_this_buf_obj.yy_buf_start(),
                                    0,
                                    yy_this_buf_obj.yy_buf_size()))) {
                yy_inp_close(true);
                return false;
            }
            ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_lineno(1);
            return true;
        }

        /// Given a pointer to some text, make it the source of grammer
        /// for this instance; otherwise fail.

        public virtual bool yy_inp_is_stringstream(string yy_string_ptr, int yy_strlen) {
            if ((yy_buf_state & 1) != 0) {
                return false;
            }
            if (!yy_inp_open_buf()) {
                yy_inp_close(true);
                return false;
            }
            yy_inp_filename(null);
            yy_cstream = new System.IO.MemoryStream();
            if (yy_cstream == null) {
                yy_err_report(2, "<stringstream>");
                yy_inp_close(true);
                return false;
            }
            var yy_cstrstream = new System.IO.StreamWriter(yy_cstream);
            if (yy_cstrstream == null) {
                yy_err_report(2, "<stringstream>");
                yy_inp_close(true);
                return false;
            }
            var yy_char_array = yy_string_ptr.ToCharArray(0, yy_strlen   );
            if (yy_char_array == null) {
                yy_err_report(2, "<stringstream>");
                yy_inp_close(true);
                return false;
            }
            yy_cstrstream.Write(yy_char_array, 0, yy_strlen   );
            yy_cstrstream.Flush();
            yy_cstream.Position = 0;

            yy_cstream_reader = new System.IO.StreamReader(yy_cstream);
            if (yy_cstream_reader == null) {
                yy_err_report(2, "<stringstream>");
                yy_inp_close(true);
                return false;
            }
            if (!yy_inp_open_buf_finish_setup(
                yy_cstream_reader.Read(yy_this_buf_obj.yy_buf_start(),
                                    0,
                                    yy_this_buf_obj.yy_buf_size()))) {
                yy_inp_close(true);
                return false;
            }
            ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_lineno(1);
            return true;
        }


        /// Rewind a file, so that the next access will be the first
        /// character of the source; this may require moving the source
        /// to a previous input source.

        public override void                yy_inp_rewind() {
            if (yy_prev_ptr != null) {
                yy_inp_ptr prev = yy_prev_ptr;
                yy_inp_close(true);
                prev.yy_inp_rewind();
            } else if ((yy_buf_state & 1) != 0 && yy_cstream != null) {
                    yy_cstream.Position = 0;
                    (yy_cstream_reader as System.IO.StreamReader)?.DiscardBufferedData();
                    yy_this_buf_obj.yy_buf_init();
                    yy_inp_open_buf_finish_setup(
                        yy_cstream_reader.Read(
                            yy_this_buf_obj.yy_buf_start(),
                            0,
                            yy_this_buf_obj.yy_buf_size()));
                    ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_lineno(1);
            }    
        }

        /// Dump an object of this type.
        /// Selectively dump various aspects of this class.

        public override bool yy_loc_print_self(yy_err_ptr yy_this_err) {
            if (yy_inp_filename() == null) {
                if (yy_this_buf_obj == null) {
                    return yy_this_err.yy_err_puts("<stdin>, ???: ")
                        != default(int);
                } else {
                    return yy_this_err.yy_err_printf("<stdin>, line %d: ",
                                           ((yy_buf_loc_ptr)yy_this_buf_obj).
                                           yy_buf_lineno());
                }
            } else {
                if (yy_this_buf_obj == null) {
                    return yy_this_err.yy_err_printf("\"%s\", ???: ",
                                                    yy_inp_filename());
                } else {
                    return yy_this_err.yy_err_printf("\"%s\", line %d: ",
                                                    yy_inp_filename(),
                                                    ((yy_buf_loc_ptr)
                                                    yy_this_buf_obj).
                                                    yy_buf_lineno());
                }
            }
        }

        //
        // File offset routines for information messages, debugging
        // messages and error reporting.
        //

        /// Get the current file position of the yy_buf_char'th character
        /// of the yy_buf_ptr buffer.

        public long  yy_inp_cur_offset_as_cstreampos(int yy_buf_char)
        {
            if (yy_cstream != null) {
                return (yy_cstream.Position
                    - yy_this_buf_obj.yy_buf_offset(yy_buf_char));
            } else {
                return -1;
            }
        }

        /// Get the current file position of the last non-eof character read from
        /// the yy_buf_ptr buffer.

        public long yy_inp_cur_offset_as_cstreampos() {
            if (yy_cstream != null) {
                return (yy_cstream.Position - yy_this_buf_obj.yy_buf_offset(-1));
            } else {
                return -1;
            }
        }

        public System.IO.Stream yy_inp_cur_cstream() {
            return yy_cstream;    
        }

    }
    
}
