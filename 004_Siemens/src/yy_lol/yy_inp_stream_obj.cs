// A stream-based derivative of yy_inp_obj.

using yy_lol;

namespace yy_lol {
    [System.CodeDom.Compiler.GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_inp_stream_obj : yy_inp_obj, yy_inp_stream_ptr {
        /// A pointer to a stream.
        protected istream yy_stream;

        /// Standard input.
        protected static istream stdin;

        //
        // Constructors
        //

        // Default Constructor

        public yy_inp_stream_obj() {
            yy_stream = null;
        }

        // Custom Error Output Constructors

        public yy_inp_stream_obj(yy_err_ptr yy_this_err_ptr)
            : base(yy_this_err_ptr) {
            yy_stream = null;
        }

        public yy_inp_stream_obj(yy_inp_ptr yy_this_inp_ptr)
            : base(yy_this_inp_ptr) {
            yy_stream = null;
        }

        //
        // Implementation of class yy_inp_obj.
        //

        /// Fill the input buffer.
        /// An abstract virtual member function.

        public override void yy_inp_buf_fill() {
            if (yy_this_buf_obj.yy_buf_size() <= yy_this_buf_obj.yy_buf_end()) {
                // The input buffer is full, so either:
                //    a) reallocate the input buffer to a larger size,
                // or b) wrap the input buffer by copying a portion of it to the
                //    front of the buffer to create additional space.
                if (yy_this_buf_obj.yy_buf_tkn_start() == 0) {
                    yy_this_buf_obj.yy_buf_extend();
                    yy_this_buf_obj.yy_buf_reset();
                } else {
                    yy_this_buf_obj.yy_buf_wrap();
                    yy_this_buf_obj.yy_buf_reset();
                }
            }
            if (yy_this_buf_obj.yy_buf_eof_read()) {
                // The EOF has already been read.
                yy_this_buf_obj.yy_buf_lhead_char(-1);
                return;
            } else {
                yy_this_buf_obj.yy_buf_lhead_char(yy_stream.get());
                yy_this_buf_obj.yy_buf_read(yy_this_buf_obj.yy_buf_end());
                if (yy_this_buf_obj.yy_buf_lhead_char()
                        == -1) {
                    yy_this_buf_obj.yy_buf_eof_read(true);
                    return;
                } else {
                    yy_this_buf_obj.yy_buf_start()
                                   [yy_this_buf_obj.yy_buf_read()]
                                   = (char)yy_this_buf_obj.yy_buf_lhead_char();
                    yy_this_buf_obj.yy_buf_end(yy_this_buf_obj.yy_buf_end() + 1);
                    return;
                } // yy_this_buf_obj.yy_buf_lhead_char(...) == -1
            } // yy_this_buf_obj().yy_buf_eof_read(...)
        }

        /// Close the current input source and rewind to the previous
        /// input source if their is one.  The previous input source
        /// does not need to be freed since it is already active.

        public override bool yy_inp_close(bool yy_free_the_filename) {
            if (!base.yy_inp_close(yy_free_the_filename)) {
                return false;
            }
            return true;
        }

        /// Get the current file position (from the beginning of the
        /// file).

        public override long yy_inp_cur_offset() {
            return (int)yy_inp_cur_offset_as_streampos();
        }

        /// Get the current file position of the yy_buf_char'th
        /// character in the yy_buf_ptr buffer.

        public override long yy_inp_cur_offset(int yy_buf_char) {
            return (int)yy_inp_cur_offset_as_streampos(yy_buf_char);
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
            yy_new_err_obj.yy_err_printf("pointer: %d\n", yy_stream);
            base.yy_inp_dmp(yy_new_err_obj, null);
        }

        /// Given the name of a file, open it, if it's possible to open,
        /// and make it the source of the grammer; otherwise fail.

        public virtual bool yy_inp_is_fstream(string yy_new_filename,
                                              int yy_open_mode) {
            if ((yy_buf_state & 1) != 0) {
                return false;
            }
            if (!yy_inp_open_buf()) {
                yy_inp_close(true);
                return false;
            }
            yy_inp_filename(yy_new_filename);
            yy_stream = new ifstream(yy_new_filename, yy_open_mode);
            if (yy_stream == null || !(yy_stream ? true : false)) {
                yy_err_report(2,
                            yy_new_filename);
                yy_inp_close(true);
                return false;
            }
            ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_lineno(1);
            return true;
        }

        public virtual bool yy_inp_is_fstream(string yy_new_filename) {
            return yy_inp_is_fstream(yy_new_filename, 0); // sic. yy_open_mode
        }

        private istream yy_stream_try_open(string yy_name, int yy_open_mode) {
            istream yy_new_stream = new ifstream(yy_name, yy_open_mode);
            return (yy_new_stream ? true : false) ? yy_new_stream : null;
        }

        /// Given the name of a file, open it, possibly after adding one
        /// of the given suffixes, if it's possible to open, and make it
        /// the source of the grammer; otherwise fail.

        public virtual bool yy_inp_is_fstream(string yy_new_filename,
                               string[] yy_new_suffixes,
                               int yy_open_mode) {
            if ((yy_buf_state & 1) != 0) {
                return false;
            }
            if (!yy_inp_open_buf()) {
                yy_inp_close(true);
                return false;
            }
            yy_stream = null;
            string yy_attempt_filename = yy_new_filename;
            int name_len = yy_new_filename.Length;
            int ix = 0;
            for (; yy_new_suffixes != null
                   && yy_new_suffixes[ix] != null
                   && yy_new_suffixes[ix][0] != '\0';
                   ix++) {
                if (yy_new_suffixes[ix].Length > name_len) {
                    name_len = yy_new_suffixes[ix].Length;
                }
            }
            int ix2 = 0;
            for (;
                   yy_stream == null
                       && yy_new_suffixes != null
                       && yy_new_suffixes[ix2] != null
                       && yy_new_suffixes[ix2][0] != '\0';
                   ix2++) {
                yy_attempt_filename
                    = yy_new_filename + yy_new_suffixes[ix2];
                  yy_stream = yy_stream_try_open(yy_attempt_filename, yy_open_mode);
            }
            if (yy_stream == null) {
                yy_attempt_filename = yy_new_filename;
                yy_stream = yy_stream_try_open(yy_attempt_filename, yy_open_mode);
            }
            if (yy_stream == null) {
                yy_err_report(
                    2, yy_attempt_filename);
                yy_inp_close(true);
                return false;
            }
            ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_lineno(1);
            return true;
        }

        public virtual bool yy_inp_is_fstream(string yy_new_filename,
                                string[] yy_new_suffixes) {
            return yy_inp_is_fstream(yy_new_filename, yy_new_suffixes, 0); // sic yy_open_mode
        }

        /// Given the name of a file, open it, possibly after adding one
        /// of the given paths or suffixes, if it's possible to open,
        /// and make it the source of the grammer; otherwise fail.

        public virtual bool yy_inp_is_fstream(string yy_new_filename,
                                              string[] yy_new_suffixes,
                                              string[] yy_new_paths,
                                              int yy_open_mode) {
            if ((yy_buf_state & 1) != 0) {
                return false;
            }
            if (!yy_inp_open_buf()) {
                yy_inp_close(true);
                return false;
            }
            yy_stream = null;
            string yy_attempt_filename = yy_new_filename;
            int name_len = yy_new_filename.Length;
            int ix = 0;
            for (; yy_new_suffixes != null
                   && yy_new_suffixes[ix] != null
                   && yy_new_suffixes[ix][0] != '\0';
                   ix++) {
                if (yy_new_suffixes[ix].Length > name_len) {
                    name_len = yy_new_suffixes[ix].Length;
                }
            }
            ix = 0;
            int path_len = 0;
            for (; yy_new_paths != null
                   && yy_new_paths[ix] != null
                   && yy_new_paths[ix][0] != '\0';
                   ix++) {
                if (yy_new_paths[ix].Length > path_len) {
                    path_len = yy_new_paths[ix].Length;
                }
            }
            ix = 0;
            int iy;
            for (;
                   yy_stream == null
                       && yy_new_suffixes != null
                       && yy_new_suffixes[ix] != null
                       && yy_new_suffixes[ix][0] != '\0';
                   ix++) {
                yy_attempt_filename
                    = yy_new_filename + yy_new_suffixes[ix];
                  yy_stream = yy_stream_try_open(yy_attempt_filename, yy_open_mode);
            }
            if (yy_stream == null) {
                yy_attempt_filename = yy_new_filename;
                yy_stream = yy_stream_try_open(yy_attempt_filename, yy_open_mode);
            }
            int iz;   
            for (iz = 0;
                    yy_stream == null
                        && yy_new_paths != null
                        && yy_new_paths[iz] != null
                        && yy_new_paths[iz][0] != '\0';
                    iz++) {
                for (iy = 0;
                        yy_stream == null
                            && yy_new_suffixes != null
                            && yy_new_suffixes[iy] != null
                            && yy_new_suffixes[iy][0] != '\0';
                            iy++) {
                    yy_attempt_filename
                            = yy_new_paths[iz] + "/" 
                            + yy_new_filename + yy_new_suffixes[iy];
              yy_stream = yy_stream_try_open(yy_attempt_filename, yy_open_mode);
                }
                if (yy_stream == null) {
                    yy_attempt_filename
                            = yy_new_paths[iz] + "/" 
                            + yy_new_filename;
                    yy_stream = yy_stream_try_open(yy_attempt_filename, yy_open_mode);
                }
            }
            if (yy_stream == null) {
                yy_err_report(
                    2, yy_attempt_filename);
                yy_inp_close(true);
                return false;
            }
            ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_lineno(1);
            return true;
        }

        public virtual bool yy_inp_is_fstream(string yy_new_filename,
                                string[] yy_new_suffixes,
                                string[] yy_new_paths) {
            return yy_inp_is_fstream(yy_new_filename, yy_new_suffixes, yy_new_paths, 0); // sic. yy_open_mode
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
            yy_stream = stdin;
            if (yy_stream == null) {
                yy_err_report(2, "<stdin>");
                yy_inp_close(true);
                return false;
            }
            ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_lineno(1);
            return true;
        }

        /// Given a preopened file pointer, make it the source of grammer
        /// for this instance; otherwise fail.

        public virtual bool yy_inp_is_opened_stream(istream yy_new_stream) {
            if ((yy_buf_state & 1) != 0) {
                return false;
            }
            if (!yy_inp_open_buf()) {
                yy_inp_close(true);
                return false;
            }
            yy_inp_filename(null);
            if (yy_new_stream == null) {
                yy_err_report(2, "<stream>");
                yy_inp_close(true);
                return false;
            }
            yy_stream = yy_new_stream;
            ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_lineno(1);
            return true;
        }

        /// Given a pointer to some text, make it the source of grammer
        /// for this instance; otherwise fail.

        public virtual bool yy_inp_is_strstream(string yy_string_ptr,
                                                int yy_strlen) {
            if ((yy_buf_state & 1) != 0) {
                return false;
            }
            if (!yy_inp_open_buf()) {
                yy_inp_close(true);
                return false;
            }
            yy_inp_filename(null);
            yy_stream = new istrstream(yy_string_ptr, yy_strlen);
            if (yy_stream == null) {
                yy_err_report(2, "<strstream>");
                yy_inp_close(true);
                return false;
            }
            ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_lineno(1);
            return true;
        }

        /// Rewind an input source, so that the next access will be the
        /// first character of the source; this may require moving the
        /// source to a previous input source.

        public override void yy_inp_rewind() {
            if (yy_prev_ptr != null) {
                yy_inp_ptr prev = yy_prev_ptr;
                yy_inp_close(true);
                prev.yy_inp_rewind();
            } else if ((yy_buf_state & 1) != 0) {
                yy_stream.seekg(0, istream.beg);
                yy_this_buf_obj.yy_buf_init();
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
        public streampos yy_inp_cur_offset_as_streampos(int yy_buf_char) {
            if (yy_stream) {
                return ((int)yy_stream.tellg())
                    - yy_this_buf_obj.yy_buf_offset(yy_buf_char);
            } else {
                return -1;
            }
        }

            /// Get the current file position of the last non-eof character read from
        /// the yy_buf_ptr buffer.
        public streampos yy_inp_cur_offset_as_streampos() {
            if (yy_stream) {
                return ((int)yy_stream.tellg())
                    - yy_this_buf_obj.yy_buf_offset(-1);
            } else {
                return -1;
            }
        }

        public istream yy_inp_cur_stream() {
            return yy_stream;
        }

    }

}
