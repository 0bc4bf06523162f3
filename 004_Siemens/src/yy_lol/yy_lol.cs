using System;
namespace yy_lol
{

	/*---------------- BEGIN CLASS: yy_psr_bktrk_stack_obj ----------------*/

	[System.CodeDom.Compiler.GeneratedCode("Yacc++", "2.5.18.0")]
	public class yy_psr_bktrk_stack_obj : yy_const
	{
		protected int[] yy_psr_bktrk_stack_area;
		protected int yy_psr_bktrk_stack_ix;
		protected int yy_psr_bktrk_stack_max;
		public yy_psr_bktrk_stack_obj(int yy_new_psr_bktrk_stack_max) {
			{
				yy_psr_bktrk_stack_area = null;
				yy_psr_bktrk_stack_ix = 0;
				yy_psr_bktrk_stack_max = yy_new_psr_bktrk_stack_max;
				yy_psr_bktrk_stack_area = (new int[yy_psr_bktrk_stack_max]);
				if ( yy_psr_bktrk_stack_area == null )
				{
					yy_err.yy_err_report(yy_err_num_no_memory_, System.Array.Empty<object>());
					return;
				}
				return;
			}
		}
		public yy_psr_bktrk_stack_obj() {
			{
				yy_psr_bktrk_stack_area = null;
				yy_psr_bktrk_stack_ix = 0;
				yy_psr_bktrk_stack_max = 256;
				yy_psr_bktrk_stack_area = (new int[yy_psr_bktrk_stack_max]);
				if ( yy_psr_bktrk_stack_area == null )
				{
					yy_err.yy_err_report(yy_err_num_no_memory_, System.Array.Empty<object>());
					return;
				}
				return;
			}
		}
		public void yy_psr_bktrk_stack_check_grow() {
			yy_psr_bktrk_stack_check_grow((yy_psr_bktrk_stack_ix + 1));
		}
		public void yy_psr_bktrk_stack_check_grow(int yy_new_psr_bktrk_stack_top) {
			if ( yy_new_psr_bktrk_stack_top > yy_psr_bktrk_stack_max )
			{
				yy_psr_bktrk_stack_grow(yy_new_psr_bktrk_stack_top);
			}
		}
		public bool yy_psr_bktrk_stack_empty() {
			return yy_psr_bktrk_stack_ix == 0;
		}
		public int yy_psr_bktrk_stack_entries() {
			return yy_psr_bktrk_stack_ix;
		}
		public void yy_psr_bktrk_stack_grow() {
			yy_psr_bktrk_stack_grow(256);
		}
		public void yy_psr_bktrk_stack_grow(int yy_new_psr_bktrk_stack_top) {
			int[] yy_new_psr_bktrk_stack_area;
			int yy_psr_bktrk_stack_newmax;
			int yy_i;

			if ( yy_psr_bktrk_stack_max < 1 )
			{
				yy_psr_bktrk_stack_newmax = 1;
			}
			else
			{
				yy_psr_bktrk_stack_newmax = yy_psr_bktrk_stack_max;
			}

			while ( yy_psr_bktrk_stack_newmax < yy_new_psr_bktrk_stack_top )
			{
				yy_psr_bktrk_stack_newmax += yy_psr_bktrk_stack_newmax;
			}

			if ( yy_psr_bktrk_stack_area == null )
			{
				yy_psr_bktrk_stack_area = (new int[yy_psr_bktrk_stack_newmax]);
				if ( yy_psr_bktrk_stack_area == null )
				{
					yy_err.yy_err_report(yy_err_num_no_memory_, System.Array.Empty<object>());
					return;
				}
				else
				{
					yy_psr_bktrk_stack_max = yy_psr_bktrk_stack_newmax;
					return;
				}
			}

			yy_new_psr_bktrk_stack_area = (new int[yy_psr_bktrk_stack_newmax]);

			if ( yy_new_psr_bktrk_stack_area == null )
			{
				yy_err.yy_err_report(yy_err_num_no_memory_, System.Array.Empty<object>());
				return;
			}

			for ( yy_i = 0; yy_i < yy_psr_bktrk_stack_max; yy_i++ )
			{
				yy_new_psr_bktrk_stack_area[yy_i] = yy_psr_bktrk_stack_area[yy_i];
			}

			yy_psr_bktrk_stack_area = yy_new_psr_bktrk_stack_area;
			yy_psr_bktrk_stack_max = yy_psr_bktrk_stack_newmax;
		}
		public void yy_psr_bktrk_stack_pop(int yy_pop_count) {
			if ( yy_pop_count < yy_psr_bktrk_stack_ix )
			{
				yy_psr_bktrk_stack_ix -= yy_pop_count;
				return;
			}
			else
			{
				yy_psr_bktrk_stack_ix = 0;
				return;
			}
		}
		public void yy_psr_bktrk_stack_push(int yy_new_psr_bktrk_start) {
			yy_psr_bktrk_stack_check_grow();
			yy_psr_bktrk_stack_area[yy_psr_bktrk_stack_ix] = yy_new_psr_bktrk_start;
			yy_psr_bktrk_stack_ix++;
		}
		public void yy_psr_bktrk_stack_rewind() {
			yy_psr_bktrk_stack_ix = 0;
		}
		public int yy_psr_bktrk_start() {
			return yy_psr_bktrk_stack_area[yy_psr_bktrk_stack_ix - 1];
		}
		public int yy_psr_bktrk_start(int yy_ix) {
			return yy_psr_bktrk_stack_area[yy_ix];
		}
		public object yy_restore_data(object yy_data_ptr) {
			int yy_saved_ix;

            #pragma warning disable 168
            yy_saved_ix = yy_psr_bktrk_stack_ix;
            #pragma warning restore 168

		    return yy_data_ptr;
		}
		public object yy_save_data(object yy_data_ptr) {
			int yy_saved_ix;

#pragma warning disable 168
		    yy_saved_ix = yy_psr_bktrk_stack_ix;
#pragma warning restore 168

		    return yy_data_ptr;
		}
		public int yy_sizeof_data() {
			return 0;
		}
	}

	/*---------------- END CLASS: yy_psr_bktrk_stack_obj ------------------*/

	/*---------------- BEGIN CLASS: yy_buf_obj ----------------*/

	[System.CodeDom.Compiler.GeneratedCode("Yacc++", "2.5.18.0")]
	public class yy_buf_obj : yy_buf_loc_obj, yy_buf_ptr
	{
		protected char[] yy_start;
		protected int yy_read_ptr;
		protected int yy_end;
		protected int yy_tkn_start;
		protected int yy_tkn_end;
		protected int yy_size;
		protected int yy_grow_by;
		protected int yy_lhead_state;
		protected int yy_lhead_char;
		protected bool yy_eof_read;
		public yy_buf_obj() {
			{
				yy_start = null;
				yy_read_ptr = -1;
				yy_end = -1;
				yy_tkn_start = -1;
				yy_tkn_end = -1;
				yy_size = 8192;
				yy_grow_by = 8192;
				yy_lhead_state = 0;
				yy_lhead_char = -1;
				yy_eof_read = false;
				return;
			}
		}
		public virtual void yy_buf_dmp(yy_err_ptr yy_this_err_obj, string yy_dmp_title) {
			int yy_i;
			yy_err_ptr yy_err_ptr_1;

			if ( yy_this_err_obj == null )
			{
				yy_err_ptr_1 = yy_err.yy_err_failsafe_obj();
				yy_this_err_obj = yy_err_ptr_1;
			}

			if ( yy_dmp_title != null )
			{
				yy_this_err_obj.yy_err_printf(("TITLE: %s\n"), new object[]{yy_dmp_title});
			}

			if ( yy_eof_read )
			{
				yy_this_err_obj.yy_err_puts("@ EOF ");
			}

			yy_this_err_obj.yy_err_printf(("buf[%d..%d] = \""), new object[]{yy_tkn_start, yy_tkn_end});

			for ( yy_i = yy_tkn_start; yy_i < yy_tkn_end; yy_i++ )
			{
				if ( yy_i == yy_end )
				{
					yy_this_err_obj.yy_err_puts("EOF");
					break;
				}

				if ( yy_start[yy_i] == ((char) (int)('\n')) )
				{
					yy_this_err_obj.yy_err_puts(("\\n"));
				}
				else if ( yy_start[yy_i] == ((char) (int)('\r')) )
				{
					yy_this_err_obj.yy_err_puts(("\\r"));
				}
				else if ( yy_start[yy_i] == ((char) (int)('\t')) )
				{
					yy_this_err_obj.yy_err_puts(("\\t"));
				}
				else if ( yy_start[yy_i] == ((char) (int)('\"')) )
				{
					yy_this_err_obj.yy_err_puts(("\\\""));
				}
				else if ( yy_start[yy_i] == ((char) (int)('\'')) )
				{
					yy_this_err_obj.yy_err_puts(("\\'"));
				}
				else if ( yy_start[yy_i] == ((char) (int)('\\')) )
				{
					yy_this_err_obj.yy_err_puts(("\\\\"));
				}
				else if ( yy_start[yy_i] == ((char) (int)('\0')) )
				{
					yy_this_err_obj.yy_err_puts(("\\0"));
				}
				else if ( yy_start[yy_i] < ((char) (int)(' ')) || ((char) (int)('~')) < yy_start[yy_i] )
				{
					yy_this_err_obj.yy_err_printf(("\\x%x "), new object[]{yy_start[yy_i]});
				}
				else
				{
					yy_this_err_obj.yy_err_printf(("%c "), new object[]{yy_start[yy_i]});
				}
			}

			switch ( yy_lhead_state)
			{
				default:
				{
					yy_this_err_obj.yy_err_printf(("\"\nunknown lhead state=%d  "), new object[]{yy_lhead_state});
					break;
				}
				case 1:
				{
					yy_this_err_obj.yy_err_puts(("\"\nlhead state=read  "));
					break;
				}
				case 2:
				{
					yy_this_err_obj.yy_err_puts(("\"\nlhead state=nterm only  "));
					break;
				}
				case 3:
				{
					yy_this_err_obj.yy_err_puts(("\"\nlhead state=read nterm  "));
					break;
				}
				case 0:
				{
					yy_this_err_obj.yy_err_puts(("\"\nlhead state=not read  "));
					break;
				}
			}

			if ( yy_lhead_char == -1 )
			{
				yy_this_err_obj.yy_err_puts(("lhead=EOF  \""));
			}
			else if ( yy_lhead_char == ((int)('\n')) )
			{
				yy_this_err_obj.yy_err_puts(("lhead=\\n  \""));
			}
			else if ( yy_lhead_char == ((int)('\r')) )
			{
				yy_this_err_obj.yy_err_puts(("lhead=\\r  \""));
			}
			else if ( yy_lhead_char == ((int)('\t')) )
			{
				yy_this_err_obj.yy_err_puts(("lhead=\\t  \""));
			}
			else if ( yy_lhead_char == ((int)('\"')) )
			{
				yy_this_err_obj.yy_err_puts(("lhead=\\\"  \""));
			}
			else if ( yy_lhead_char == ((int)('\'')) )
			{
				yy_this_err_obj.yy_err_puts(("lhead=\\'  \""));
			}
			else if ( yy_lhead_char == ((int)('\\')) )
			{
				yy_this_err_obj.yy_err_puts(("lhead=\\\\  \""));
			}
			else if ( yy_lhead_char == ((int)('\0')) )
			{
				yy_this_err_obj.yy_err_puts(("lhead=\\0  \""));
			}
			else if ( yy_lhead_char < ((int)(' ')) || ((int)('~')) < yy_lhead_char )
			{
				yy_this_err_obj.yy_err_printf(("lhead=\\x%x  \""), new object[]{yy_lhead_char});
			}
			else
			{
				yy_this_err_obj.yy_err_printf(("lhead=%c  \""), new object[]{yy_lhead_char});
			}

			for ( yy_i = yy_tkn_end; yy_i < yy_end && yy_i < yy_tkn_end + 20; yy_i++ )
			{
				if ( yy_start[yy_i] == ((char) (int)('\n')) )
				{
					yy_this_err_obj.yy_err_puts(("\\n"));
				}
				else if ( yy_start[yy_i] == ((char) (int)('\r')) )
				{
					yy_this_err_obj.yy_err_puts(("\\r"));
				}
				else if ( yy_start[yy_i] == ((char) (int)('\t')) )
				{
					yy_this_err_obj.yy_err_puts(("\\t"));
				}
				else if ( yy_start[yy_i] == ((char) (int)('\"')) )
				{
					yy_this_err_obj.yy_err_puts(("\\\""));
				}
				else if ( yy_start[yy_i] == ((char) (int)('\'')) )
				{
					yy_this_err_obj.yy_err_puts(("\\'"));
				}
				else if ( yy_start[yy_i] == ((char) (int)('\\')) )
				{
					yy_this_err_obj.yy_err_puts(("\\\\"));
				}
				else if ( yy_start[yy_i] == ((char) (int)('\0')) )
				{
					yy_this_err_obj.yy_err_puts(("\\0"));
				}
				else if ( yy_start[yy_i] < ((char) (int)(' ')) || ((char) (int)('~')) < yy_start[yy_i] )
				{
					yy_this_err_obj.yy_err_printf(("\\x%x "), new object[]{yy_start[yy_i]});
				}
				else
				{
					yy_this_err_obj.yy_err_printf(("%c "), new object[]{yy_start[yy_i]});
				}
			}

			yy_this_err_obj.yy_err_printf(("\"\nsize %u (%u read %u in current token %u unlexed) grow by %u\n"), new object[]{yy_size, yy_end, yy_tkn_end - yy_tkn_start, yy_end - yy_tkn_end, yy_grow_by});
			yy_this_err_obj.yy_err_printf(("buffer fields:    start %p  read %p  end %p\n"), new object[]{yy_start, yy_read_ptr, yy_end});
			yy_this_err_obj.yy_err_printf(("lineno %-6d tkn start %p   end %p\n\n"), new object[]{yy_lineno, yy_tkn_start, yy_tkn_end});
		}
		public int yy_buf_end() {
			return yy_end;
		}
		public int yy_buf_end(int yy_new_end) {
			return yy_end = yy_new_end;
		}
		public bool yy_buf_eof_read() {
			return yy_eof_read;
		}
		public bool yy_buf_eof_read(bool yy_new_eof_read) {
			return yy_eof_read = yy_new_eof_read;
		}
		public void yy_buf_extend() {
			yy_buf_extend(yy_size);
		}
		public void yy_buf_extend(int yy_extend_buf_by) {
			char[] yy_old_buf;
			int yy_extend_by;

			if ( yy_extend_buf_by < yy_grow_by )
			{
				if ( yy_size < yy_size + yy_grow_by )
				{
					yy_extend_by = yy_size + yy_grow_by;
				}
				else if ( yy_size < yy_size + yy_extend_buf_by )
				{
					yy_extend_by = yy_size + yy_extend_buf_by;
				}
				else if ( yy_size < yy_size + 1 )
				{
					yy_extend_by = yy_size + 1;
				}
				else if ( 0 != yy_tkn_start )
				{
					yy_buf_wrap();
					return;
				}
				else
				{
					yy_err.yy_err_report(yy_err_num_no_memory_, System.Array.Empty<object>());
					return;
				}
			}
			else
			{
				if ( yy_extend_buf_by % yy_grow_by != 0 )
				{
					yy_extend_buf_by = yy_extend_buf_by + yy_grow_by - 1 - (yy_extend_buf_by - 1) % yy_grow_by;
				}

				if ( yy_size < yy_size + yy_extend_buf_by )
				{
					yy_extend_by = yy_size + yy_extend_buf_by;
				}
				else if ( yy_size < yy_size + yy_grow_by )
				{
					yy_extend_by = yy_size + yy_grow_by;
				}
				else if ( yy_size < yy_size + 1 )
				{
					yy_extend_by = yy_size + 1;
				}
				else if ( 0 != yy_tkn_start )
				{
					yy_buf_wrap();
					return;
				}
				else
				{
					yy_err.yy_err_report(yy_err_num_no_memory_, System.Array.Empty<object>());
					return;
				}
			}

			yy_old_buf = yy_start;

			yy_start = new char[yy_extend_by + 1];

			if ( yy_start == null )
			{
				while ( true )
				{
					yy_extend_by--;

					if ( yy_size == yy_extend_by )
					{
						yy_start = yy_old_buf;
						if ( 0 != yy_tkn_start )
						{
							yy_buf_wrap();
							return;
						}
						else
						{
							yy_err.yy_err_report(yy_err_num_no_memory_, System.Array.Empty<object>());
							return;
						}
					}

					yy_start = new char[yy_extend_by + 1];

					if ( yy_start != null )
						break;
				}
			}

			yy_size = yy_extend_by;

			((System.Array)yy_old_buf).CopyTo((System.Array)(yy_start), 0);


			yy_buf_wrap();

			yy_old_buf = null;
		}
		public void yy_buf_ins(string yy_new_array_to_insert, int yy_new_array_length) {
			yy_buf_wrap();
			yy_buf_reset();

			if ( yy_size - yy_new_array_length < yy_end )
			{
				yy_buf_extend(yy_new_array_length);
				yy_buf_reset();
			}

			yy_new_array_to_insert.CopyTo(0, yy_start, yy_end, yy_new_array_length);

			yy_end += yy_new_array_length;
		}
		public void yy_buf_init() {
			yy_read_ptr = 0;
			yy_end = 0;
			yy_tkn_start = 0;
			yy_tkn_end = 0;
			yy_eof_read = false;
			yy_lhead_state = 0;
			yy_lhead_char = 0;
		}
		public int yy_buf_lhead_char() {
			return yy_lhead_char;
		}
		public int yy_buf_lhead_char(int yy_new_lhead_char) {
			return yy_lhead_char = yy_new_lhead_char;
		}
		public bool yy_buf_lhead_to_read() {
			return yy_end != -1 && yy_tkn_end < yy_end;
		}
		public bool yy_buf_lhead_unread() {
			return yy_lhead_state == 0;
		}
		public void yy_buf_mark_lhead_read() {
			yy_lhead_state = 0;
		}
		public void yy_buf_mark_nterm_lhead() {
			yy_lhead_state |= 2;
		}
		public void yy_buf_mark_nterm_read() {
			yy_lhead_state &= ~2;
		}
		public int yy_buf_offset() {
			return yy_buf_offset(-1);
		}
		public int yy_buf_offset(int yy_buf_char) {
			return yy_buf_offset(yy_buf_char, true);
		}
		public int yy_buf_offset(int yy_buf_char, bool adjust_for_newlines) {
			int yy_dist;

			if ( yy_end == -1 )
			{
				return 0;
			}

			if ( yy_buf_char == -1 )
			{
				yy_buf_char = yy_tkn_end;
			}

			yy_dist = yy_end - yy_buf_char;

			if ( adjust_for_newlines )
			{
				while ( yy_buf_char < yy_end )
				{
					yy_buf_char++;

					if ( yy_start[yy_buf_char - 1] == ((char) (int)('\n')) )
					{
						yy_dist++;
					}
				}
			}
			return yy_dist;
		}
		public int yy_buf_read() {
			return yy_read_ptr;
		}
		public int yy_buf_read(int yy_new_read) {
			return yy_read_ptr = yy_new_read;
		}
		public void yy_buf_read_eof_lhead() {
			yy_tkn_end++;
			yy_lhead_char = -1;
			yy_lhead_state = 1;
		}
		public void yy_buf_read_lhead() {
			yy_lhead_char = yy_start[yy_tkn_end];
			yy_tkn_end++;
			yy_lhead_state = 1;
		}
		public void yy_buf_reset() {
			yy_tkn_end -= yy_tkn_start;
			yy_end -= yy_tkn_start;
			yy_tkn_start = 0;
		}
		public void yy_buf_set_eof() {
			yy_tkn_start = yy_tkn_end = yy_end = yy_read_ptr = 0;
			yy_eof_read = true;
		}
		public int yy_buf_size() {
			return yy_size;
		}
		public int yy_buf_size(int yy_new_size) {
			return yy_size = yy_new_size;
		}
		public char[] yy_buf_start() {
			return yy_start;
		}
		public char[] yy_buf_start(char[] yy_new_start) {
			return yy_start = yy_new_start;
		}
		public void yy_buf_start_tkn() {
			if ( (yy_lhead_state & 1) != 0 && 0 != yy_tkn_end )
			{
				yy_tkn_start = yy_tkn_end - 1;
			}
			else
			{
				yy_tkn_start = yy_tkn_end;
			}
		}
		public int yy_buf_tkn_end() {
			return yy_tkn_end;
		}
		public int yy_buf_tkn_end(int yy_new_tkn_end) {
			return yy_tkn_end = yy_new_tkn_end;
		}
		public int yy_buf_tkn_start() {
			return yy_tkn_start;
		}
		public int yy_buf_tkn_start(int yy_new_tkn_start) {
			return yy_tkn_start = yy_new_tkn_start;
		}
		public int yy_buf_unread_len() {
			return yy_end - yy_read_ptr;
		}
		public void yy_buf_wrap() {
			int yy_from;
			int yy_to;

			yy_from = yy_tkn_start;
			yy_to = 0;

			while ( yy_from <= yy_end )
			{
				yy_start[yy_to] = yy_start[yy_from];
				yy_from++;
				yy_to++;
			}
		}
		public char yy_lex_char(int i) {
			return yy_start[yy_tkn_start + i];
		}
		public char yy_lex_char(int i, char yy_new_lex_char) {
			return yy_start[yy_tkn_start + i] = yy_new_lex_char;
		}
		public int yy_lex_len() {
			if ( yy_lhead_state == 0 && yy_tkn_end <= yy_start.Length )
			{
				return yy_tkn_end - yy_tkn_start;
			}
			else
			{
				return yy_tkn_end - yy_tkn_start - 1;
			}
		}
		public string yy_lex_token() {
			string yy_token = new string(yy_start, yy_tkn_start, yy_lex_len());

			return yy_token;
		}
	}

	/*---------------- END CLASS: yy_buf_obj ------------------*/

	/*---------------- BEGIN CLASS: yy_buf_loc_obj ----------------*/

	[System.CodeDom.Compiler.GeneratedCode("Yacc++", "2.5.18.0")]
	public class yy_buf_loc_obj : yy_loc_obj, yy_buf_loc_ptr
	{
		protected string yy_filename;
		protected int yy_lineno;
		protected int yy_colno;
		public yy_buf_loc_obj(string yy_new_filename, int yy_new_lineno, int yy_new_colno) {
			yy_filename = yy_new_filename;
			yy_lineno = yy_new_lineno;
			yy_colno = yy_new_colno;
		}
		public yy_buf_loc_obj(string yy_new_filename, int yy_new_lineno) {
			yy_filename = yy_new_filename;
			yy_lineno = yy_new_lineno;
			yy_colno = 0;
		}
		private yy_buf_loc_obj(string yy_new_filename) {
			yy_filename = yy_new_filename;
			yy_lineno = 0;
			yy_colno = 0;
		}
		public yy_buf_loc_obj() {
			yy_filename = "";
			yy_lineno = 0;
			yy_colno = 0;
		}
		public virtual int yy_buf_colno() {
			return yy_colno;
		}
		public virtual int yy_buf_colno(int yy_new_colno) {
			yy_colno = yy_new_colno;
			return yy_colno;
		}
		public virtual string yy_buf_filename() {
			return yy_filename;
		}
		public virtual string yy_buf_filename(string yy_new_filename) {
			yy_filename = yy_new_filename;
			return yy_filename;
		}
		public virtual int yy_buf_lineno() {
			return yy_lineno;
		}
		public virtual int yy_buf_lineno(int yy_new_lineno) {
			yy_lineno = yy_new_lineno;
			return yy_lineno;
		}
		public virtual void yy_buf_newline(int yy_lineno_delta, int yy_start_colno) {
			yy_lineno += yy_lineno_delta;
			yy_colno = yy_start_colno;
		}
		public virtual void yy_buf_newline(int yy_lineno_delta) {
			yy_lineno += yy_lineno_delta;
			yy_colno = 0;
		}
		public virtual void yy_buf_newline() {
			yy_lineno++;
			yy_colno = 0;
		}
		public virtual void yy_buf_loc_init() {
			if ( yy_filename != null )
			{
				yy_filename = null;
			}

			yy_lineno = 0;
			yy_colno = 0;
		}
		public override bool yy_loc_print_self(yy_err_ptr yy_this_err) {
			if ( yy_this_err == null )
			{
				return false;
			}

			if (yy_buf_filename() != null && yy_buf_filename() != "")
			{
				return yy_this_err.yy_err_report(-14, new object[]{yy_buf_filename(), yy_buf_lineno(), yy_buf_colno()});
			}
			else
			{
				return yy_this_err.yy_err_report(-15, new object[]{yy_buf_lineno(), yy_buf_colno()});
			}
		}
	}

	/*---------------- END CLASS: yy_buf_loc_obj ------------------*/

	/*---------------- BEGIN CLASS: yy_cmd_obj ----------------*/

	[System.CodeDom.Compiler.GeneratedCode("Yacc++", "2.5.18.0")]
	public class yy_cmd_obj : yy_loc_obj, yy_cmd_ptr
	{
		public static bool yy_cmd_valid_ptr(yy_cmd_ptr yy_this_cmd) {
			return yy_this_cmd != null && yy_this_cmd.yy_cmd_valid_obj();
		}
		public virtual bool yy_cmd_valid_obj() {
			return true;
		}
		public virtual void yy_cmd_line(int yy_new_argc, string[] yy_new_argv) {
		}
	}

	/*---------------- END CLASS: yy_cmd_obj ------------------*/
}
