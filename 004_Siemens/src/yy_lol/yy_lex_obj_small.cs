using System.CodeDom.Compiler;

namespace yy_lol
{
	///<summary>Variation on Yacc++ lexer object with small table of type ranges</summary>
	[GeneratedCode("Yacc++", "2.5.18.0")]
	public class yy_lex_obj_small : yy_lex_obj, yy_lex_ptr_small
	{
		/// <summary>small decision table of type ranges, one entry per lexer state</summary>
		protected yy_lex_small_dt[] yy_lex_dt;

		///<summary>
		///<para>Variation on Yacc++ lexer object with small table of type ranges</para>
		///</summary>
		public yy_lex_obj_small(int yy_new_lex_min_type, int yy_new_lex_max_type, int[] yy_new_lex_cmd, yy_lex_small_dt[] yy_new_lex_dt, yy_inp_ptr yy_new_this_inp_obj, yy_symtab_ptr yy_new_this_symtab_obj, int[] yy_new_lex_start_state, int yy_new_lex_max_class, int yy_new_lex_class) : base(yy_new_lex_min_type, yy_new_lex_max_type, yy_new_lex_cmd, yy_new_this_inp_obj, yy_new_this_symtab_obj, yy_new_lex_start_state, yy_new_lex_max_class, yy_new_lex_class)
		{
			yy_lex_dt = yy_new_lex_dt;
		}
		

		/// <summary>
		/// This function uses binary search to find the action within a type range
		/// that contains the current lookahead token type.
		/// </summary>
		public int yy_lex_dt_cmd(int yy_lex_cur_rt_type, int yy_lex_cur_state)
		{
			int yyl = 0;
			int yyu;
			int yy_test;

			yy_lex_small_dt yy_this_dt = yy_lex_dt[yy_lex_cur_state];
			yyu = yy_this_dt.yy_num_lex_rngs - 1;
			yy_test = (yyl + yyu) >> 1;

			if (yy_lex_cur_rt_type < yy_this_dt.yy_lex_rng[yy_test].yy_bot)
			{
				/* go to halve of range with smaller type values */
				yyu = yy_test - 1;
				yy_test = (yyl + yyu) >> 1;

				/* start binary search */
				while (yyl < yyu)
				{
					if (yy_lex_cur_rt_type < yy_this_dt.yy_lex_rng[yy_test].yy_bot)
					{
						/* go to halve of range with smaller type values */
						yyu = yy_test - 1;
					}
					else
					{
						if (yy_this_dt.yy_lex_rng[yy_test + 1].yy_bot <= yy_lex_cur_rt_type)
						{
							/* go to halve of range with larger type values */
							yyl = yy_test + 1;
							yy_test = (yyl + yyu) >> 1;
							while (yyl <= yyu)
							{
								if (yy_lex_cur_rt_type < yy_this_dt.yy_lex_rng[yy_test].yy_bot)
								{
									/* go to halve of range with smaller type values */
									yyu = yy_test - 1;
								}
								else
								{
									if (yy_this_dt.yy_lex_rng[yy_test + 1].yy_bot > yy_lex_cur_rt_type)
									{
										/* most specific type range containing rt type found */
										break;
									}
									/* go to halve of range with larger type values */
									yyl = yy_test + 1;
								}
								yy_test = (yyl + yyu) >> 1;
							}
						}
						return yy_this_dt.yy_lex_rng[yy_test].yy_cmd_ix;
					}
					yy_test = (yyl + yyu) >> 1;
				}
				return yy_this_dt.yy_lex_rng[yyl].yy_cmd_ix;
			}

			/* next higher bottom end must be high enough or
			 * current type is in this range */
			if (yy_this_dt.yy_lex_rng[yy_test + 1].yy_bot <= yy_lex_cur_rt_type)
			{
				/* go to halve of range with larger type values */
				yyl = yy_test + 1;
				yy_test = (yyl + yyu) >> 1;
				while (yyl < yyu)
				{
					if (yy_lex_cur_rt_type < yy_this_dt.yy_lex_rng[yy_test].yy_bot)
					{
						/* go to halve of range with smaller type values */
						yyu = yy_test - 1;
						yy_test = (yyl + yyu) >> 1;
						while (yyl <= yyu)
						{
							if (yy_lex_cur_rt_type < yy_this_dt.yy_lex_rng[yy_test].yy_bot)
							{
								yyu = yy_test - 1;
							}
							else
							{
								if (yy_this_dt.yy_lex_rng[yy_test + 1].yy_bot > yy_lex_cur_rt_type)
								{
									/* most specific type range containing rt type found */
									break;
								}
								yyl = yy_test + 1;
							}
							yy_test = (yyl + yyu) >> 1;
						}
						return yy_this_dt.yy_lex_rng[yy_test].yy_cmd_ix;
					}
					if (yy_this_dt.yy_lex_rng[yy_test + 1].yy_bot <= yy_lex_cur_rt_type)
					{
						yyl = yy_test + 1;
					}
					else
					{
						return yy_this_dt.yy_lex_rng[yy_test].yy_cmd_ix;
					}
					yy_test = (yyl + yyu) >> 1;
				}
				return yy_this_dt.yy_lex_rng[yyu].yy_cmd_ix;
			}
			return yy_this_dt.yy_lex_rng[yy_test].yy_cmd_ix;
		}

		protected static string yy_lex_error_char = "";

		/// <summary>
		/// This function is the heart of the small table scanner.  This
		/// implementation resembles a table-driven scanner, except that the tables
		/// have been encoded as inline code, giving a modest speed improvement
		/// and removing the requirement to load the tables dynamically.  The basic
		/// structure of this engine is a single loop.  The loop executes commands
		/// until the input is exhausted, an error occurs, or a looping
		/// action generates an abort.
		/// </summary>
		public override void yy_lex_engine()
		{
			/* if there is unread buffer, we will read the next character. */
			if (yy_buf_lhead_to_read())
			{
				yy_buf_read_lhead();
			}
			else
			{
				if (yy_buf_eof_read())
				{
					yy_buf_read_eof_lhead();
				}
				else
				{
					return;
				}
			}
			yy_lex_this_cmd(yy_lex_dt_cmd(yy_buf_lhead_char(), yy_lex_state()));
			if (yy_lex_error_flag())
			{
				while (yy_lex_cmd()[yy_lex_this_cmd()] == 5 /* yy_lex_err_ */)
				{
					if (yy_buf_lhead_char() != -1) /*completion char */
					{
						if (yy_buf_unread_len() < 0)
						{
							yy_buf_extend();
							yy_buf_reset();
						}
					}
					else if (yy_lex_is_done())
					{
						return;
					}
					yy_buf_mark_lhead_read();

					if (yy_buf_lhead_unread())
					{
						if (yy_lex_is_done())
						{
							return;
						}
						if (yy_buf_lhead_char() != -1)
						{
							if (!yy_buf_lhead_to_read())
							{
								return;
							}
							yy_buf_read_lhead();
						}
					}
					yy_lex_this_cmd(yy_lex_dt_cmd(yy_buf_lhead_char(), yy_lex_state()));
				}
				yy_lex_error_flag(false);
			}

			for (;;)
			{
				switch (yy_lex_cmd()[yy_lex_this_cmd()])
				{
					case 1: /* yy_lex_chg_ */
						yy_lex_chg_macro(1);
						if (yy_buf_lhead_unread())
						{
							if (yy_lex_is_done())
							{
								return;
							}
							if (yy_buf_lhead_char() != -1)
							{
								if (!yy_buf_lhead_to_read())
								{
									return;
								}
								yy_buf_read_lhead();
							}
						}
						yy_lex_this_cmd(yy_lex_dt_cmd(yy_buf_lhead_char(), yy_lex_state()));
						continue;
					case 2: /* yy_lex_chg_nx_ */
						yy_lex_chg_macro(1);
						yy_lex_this_cmd(yy_lex_get_opnd(2));
						continue;
					case 3: /* yy_lex_epops_ */
						yy_lex_epops_macro(1);
						if (yy_buf_lhead_unread())
						{
							if (yy_lex_is_done())
							{
								return;
							}
							if (yy_buf_lhead_char() != -1)
							{
								if (!yy_buf_lhead_to_read())
								{
									return;
								}
								yy_buf_read_lhead();
							}
						}
						yy_lex_this_cmd(yy_lex_dt_cmd(yy_buf_lhead_char(), yy_lex_state()));
						continue;
					case 4: /* yy_lex_epops_nx_ */
						yy_lex_epops_macro(1);
						yy_lex_this_cmd(yy_lex_get_opnd(2));
						continue;
					case 5: /* yy_lex_err_ */
					case 6: /* yy_lex_err_nx_ */
						/*First call the parser error action to get details */
						yy_lex_cur_psr().yy_psr_error(1);
						/*Next generate the yy_lex_error message*/
						yy_lex_error_char = (new string((char)yy_buf_lhead_char(), 1));
						/*error message about unrecognized character */
						yy_err_report(110, new object[] { yy_lex_error_char, yy_lex_token() });
						yy_lex_dmp(yy_lex_cur_err(), "at lexer error action");

						/*No error recovery for the lexer is possible */
						if (yy_lex_cur_psr().yy_psr_aborts_on_error())
						{
							yy_lex_abort();
							return;
						}

						/*Simulate an error action in the parser*/
						yy_lex_cur_psr().yy_psr_rt_type(0, -2);
						yy_lex_cur_psr().yy_psr_engine();

						if (yy_lex_state() != yy_lex_cur_start_state())
						{
							/*The parser got rid of the error*/
							/*Start from the start state*/
							yy_lex_state(yy_lex_cur_start_state());
							yy_lex_rdc_ix(0);
						}
						else
						{
							/*In the start state we have to move on*/
							/* watch for EOF */
							if (yy_buf_lhead_unread())
							{
								if (yy_lex_is_done())
								{
									return;
								}
								if (yy_buf_lhead_char() != -1)
								{
									if (!yy_buf_lhead_to_read())
									{
										return;
									}
									yy_buf_read_lhead();
								}
							}

							if (yy_buf_lhead_char() != -1) /*completion char */
							{
								if (yy_buf_unread_len() < 0)
								{
									yy_buf_extend();
									yy_buf_reset();
								}
							}
							else if (yy_lex_is_done())
							{
								return;
							}
							yy_buf_mark_lhead_read();
						}
						/*Now check for another error*/
						if (yy_lex_cmd()[yy_lex_this_cmd()] == 5 /* yy_lex_err_ */)
						{
							yy_lex_error_flag(true);				/* set yy_lex_err_ flag */
							if (yy_buf_lhead_unread())
							{
								if (yy_lex_is_done())
								{
									return;
								}
								if (yy_buf_lhead_char() != -1)
								{
									if (!yy_buf_lhead_to_read())
									{
										return;
									}
									yy_buf_read_lhead();
								}
							}
							yy_lex_this_cmd(yy_lex_dt_cmd(yy_buf_lhead_char(), yy_lex_state()));
							/* chk if 2nd sym'l in infinit loop */
							while (yy_lex_cmd()[yy_lex_this_cmd()] == 5 /* yy_lex_err_ */)
							{
								if (yy_buf_lhead_char() != -1) /*completion char */
								{
									if (yy_buf_unread_len() < 0)
									{
										yy_buf_extend();
										yy_buf_reset();
									}
								}
								else if (yy_lex_is_done())
								{
									return;
								}
								yy_buf_mark_lhead_read();

								if (yy_buf_lhead_unread())
								{
									if (yy_lex_is_done())
									{
										return;
									}
									if (yy_buf_lhead_char() != -1)
									{
										if (!yy_buf_lhead_to_read())
										{
											return;
										}
										yy_buf_read_lhead();
									}
								}
								yy_lex_this_cmd(yy_lex_dt_cmd(yy_buf_lhead_char(), yy_lex_state()));
							} /* end infinit loop check */
							yy_lex_error_flag(false);				/* clear yy_lex_err_ flag */
							continue;
						}
						yy_lex_this_cmd(yy_lex_get_opnd(1));
						/*Lexing continues here*/
						continue;
					case 7: /* yy_lex_push_ */
						yy_lex_push_macro();
						if (yy_buf_lhead_unread())
						{
							if (yy_lex_is_done())
							{
								return;
							}
							if (yy_buf_lhead_char() != -1)
							{
								if (!yy_buf_lhead_to_read())
								{
									return;
								}
								yy_buf_read_lhead();
							}
						}
						yy_lex_this_cmd(yy_lex_dt_cmd(yy_buf_lhead_char(), yy_lex_state()));
						continue;
					case 8: /* yy_lex_push_nx_ */
						yy_lex_push_macro();
						yy_lex_this_cmd(yy_lex_get_opnd(1));
						continue;
					case 11: /* yy_lex_rdc_ */
						yy_lex_rdc_macro();
						if (yy_buf_lhead_unread())
						{
							if (yy_lex_is_done())
							{
								return;
							}
							if (yy_buf_lhead_char() != -1)
							{
								if (!yy_buf_lhead_to_read())
								{
									return;
								}
								yy_buf_read_lhead();
							}
						}
						yy_lex_this_cmd(yy_lex_dt_cmd(yy_buf_lhead_char(), yy_lex_state()));
						continue;
					case 12: /* yy_lex_rdc_nx_ */
						yy_lex_rdc_macro();
						yy_lex_this_cmd(yy_lex_get_opnd(1));
						continue;
					case 13: /* yy_lex_rdc_nterm_ */
						yy_lex_rdc_nterm_macro();
						/* expand yy_lex_dt_cmd locally */
						yy_lex_this_cmd(yy_lex_dt_cmd(yy_buf_lhead_char(), yy_lex_state()));
						continue;
					case 14: /* yy_lex_rdc_nterm_nx_ */
						yy_lex_rdc_nterm_macro();
						yy_lex_this_cmd(yy_lex_get_opnd(1));
						continue;
					case 17: /* yy_lex_shf_ */
						if (yy_buf_lhead_char() != -1) /*completion char */
						{
							if (yy_buf_unread_len() < 0)
							{
								yy_buf_extend();
								yy_buf_reset();
							}
						}
						else if (yy_lex_is_done())
						{
							return;
						}
						yy_buf_mark_lhead_read();
						if (yy_buf_lhead_unread())
						{
							if (yy_lex_is_done())
							{
								return;
							}
							if (yy_buf_lhead_char() != -1)
							{
								if (!yy_buf_lhead_to_read())
								{
									return;
								}
								yy_buf_read_lhead();
							}
						}
						yy_lex_this_cmd(yy_lex_dt_cmd(yy_buf_lhead_char(), yy_lex_state()));
						continue;
					case 18: /* yy_lex_shf_nx_ */
						if (yy_buf_lhead_char() != -1) /*completion char */
						{
							if (yy_buf_unread_len() < 0)
							{
								yy_buf_extend();
								yy_buf_reset();
							}
						}
						else if (yy_lex_is_done())
						{
							return;
						}
						yy_buf_mark_lhead_read();
						yy_lex_this_cmd(yy_lex_get_opnd(1));
						continue;
					case 19: /* yy_lex_shf_nterm_ */
						yy_lex_shf_nterm_macro();
						if (yy_buf_lhead_unread())
						{
							if (yy_lex_is_done())
							{
								return;
							}
							if (yy_buf_lhead_char() != -1)
							{
								if (!yy_buf_lhead_to_read())
								{
									return;
								}
								yy_buf_read_lhead();
							}
						}
						yy_lex_this_cmd(yy_lex_dt_cmd(yy_buf_lhead_char(), yy_lex_state()));
						continue;
					case 20: /* yy_lex_shf_nterm_nx_ */
						yy_lex_shf_nterm_macro();
						yy_lex_this_cmd(yy_lex_get_opnd(1));
						continue;
					case 21: /* yy_lex_type_ */
						yy_lex_type_macro(1);
						if (yy_buf_lhead_unread())
						{
							if (yy_lex_is_done())
							{
								return;
							}
							if (yy_buf_lhead_char() != -1)
							{
								if (!yy_buf_lhead_to_read())
								{
									return;
								}
								yy_buf_read_lhead();
							}
						}
						yy_lex_this_cmd(yy_lex_dt_cmd(yy_buf_lhead_char(), yy_lex_state()));
						continue;
					case 22: /* yy_lex_type_nx_ */
						yy_lex_type_macro(1);
						yy_lex_this_cmd(yy_lex_get_opnd(2));
						continue;
					/* new call instructions for reduced yyparse code */
					case 23: /* yy_lex_push_shf_rdc_nterm_ */
						yy_lex_push_macro();
						if (yy_buf_lhead_char() != -1) /*completion char */
						{
							if (yy_buf_unread_len() < 0)
							{
								yy_buf_extend();
								yy_buf_reset();
							}
						}
						else if (yy_lex_is_done())
						{
							return;
						}
						yy_buf_mark_lhead_read();
						yy_lex_type_macro(1);
						yy_lex_rdc_nterm_macro();
						/* expand yy_lex_dt_cmd locally */
						yy_lex_this_cmd(yy_lex_dt_cmd(yy_buf_lhead_char(), yy_lex_state()));
						continue;
					case 24: /* yy_lex_rdc_chg_ */
						yy_lex_type_macro(1);
						yy_lex_rdc_macro();
						yy_lex_chg_macro(2);
						if (yy_buf_lhead_unread())
						{
							if (yy_lex_is_done())
							{
								return;
							}
							if (yy_buf_lhead_char() != -1)
							{
								if (!yy_buf_lhead_to_read())
								{
									return;
								}
								yy_buf_read_lhead();
							}
						}
						yy_lex_this_cmd(yy_lex_dt_cmd(yy_buf_lhead_char(), yy_lex_state()));
						continue;
					case 25: /* yy_lex_shf_chg_ */
						if (yy_buf_lhead_char() != -1) /*completion char */
						{
							if (yy_buf_unread_len() < 0)
							{
								yy_buf_extend();
								yy_buf_reset();
							}
						}
						else if (yy_lex_is_done())
						{
							return;
						}
						yy_buf_mark_lhead_read();
						yy_lex_chg_macro(1);
						if (yy_buf_lhead_unread())
						{
							if (yy_lex_is_done())
							{
								return;
							}
							if (yy_buf_lhead_char() != -1)
							{
								if (!yy_buf_lhead_to_read())
								{
									return;
								}
								yy_buf_read_lhead();
							}
						}
						yy_lex_this_cmd(yy_lex_dt_cmd(yy_buf_lhead_char(), yy_lex_state()));
						continue;
					case 26: /* yy_lex_shf_nterm_chg_ */
						yy_lex_shf_nterm_macro();
						yy_lex_chg_macro(1);
						if (yy_buf_lhead_unread())
						{
							if (yy_lex_is_done())
							{
								return;
							}
							if (yy_buf_lhead_char() != -1)
							{
								if (!yy_buf_lhead_to_read())
								{
									return;
								}
								yy_buf_read_lhead();
							}
						}
						yy_lex_this_cmd(yy_lex_dt_cmd(yy_buf_lhead_char(), yy_lex_state()));
						continue;
					case 28: /* yy_lex_shf_rdc_ */
						if (yy_buf_lhead_char() != -1) /*completion char */
						{
							if (yy_buf_unread_len() < 0)
							{
								yy_buf_extend();
								yy_buf_reset();
							}
						}
						else if (yy_lex_is_done())
						{
							return;
						}
						yy_buf_mark_lhead_read();
						yy_lex_type_macro(1);
						yy_lex_rdc_macro();
						if (yy_buf_lhead_unread())
						{
							if (yy_lex_is_done())
							{
								return;
							}
							if (yy_buf_lhead_char() != -1)
							{
								if (!yy_buf_lhead_to_read())
								{
									return;
								}
								yy_buf_read_lhead();
							}
						}
						yy_lex_this_cmd(yy_lex_dt_cmd(yy_buf_lhead_char(), yy_lex_state()));
						continue;
					case 29: /* yy_lex_shf_nterm_rdc_ */
						yy_lex_shf_nterm_macro();
						yy_lex_type_macro(1);
						yy_lex_rdc_macro();
						if (yy_buf_lhead_unread())
						{
							if (yy_lex_is_done())
							{
								return;
							}
							if (yy_buf_lhead_char() != -1)
							{
								if (!yy_buf_lhead_to_read())
								{
									return;
								}
								yy_buf_read_lhead();
							}
						}
						yy_lex_this_cmd(yy_lex_dt_cmd(yy_buf_lhead_char(), yy_lex_state()));
						continue;
					case 30: /* yy_lex_shf_rdc_nterm_ */
						if (yy_buf_lhead_char() != -1) /*completion char */
						{
							if (yy_buf_unread_len() < 0)
							{
								yy_buf_extend();
								yy_buf_reset();
							}
						}
						else if (yy_lex_is_done())
						{
							return;
						}
						yy_buf_mark_lhead_read();
						yy_lex_type_macro(1);
						yy_lex_rdc_nterm_macro();
						/* expand yy_lex_dt_cmd locally */
						yy_lex_this_cmd(yy_lex_dt_cmd(yy_buf_lhead_char(), yy_lex_state()));
						continue;
					case 31: /* yy_lex_shf_rdc_chg_ */
						if (yy_buf_lhead_char() != -1) /*completion char */
						{
							if (yy_buf_unread_len() < 0)
							{
								yy_buf_extend();
								yy_buf_reset();
							}
						}
						else if (yy_lex_is_done())
						{
							return;
						}
						yy_buf_mark_lhead_read();
						yy_lex_type_macro(1);
						yy_lex_rdc_macro();
						yy_lex_chg_macro(2);
						if (yy_buf_lhead_unread())
						{
							if (yy_lex_is_done())
							{
								return;
							}
							if (yy_buf_lhead_char() != -1)
							{
								if (!yy_buf_lhead_to_read())
								{
									return;
								}
								yy_buf_read_lhead();
							}
						}
						yy_lex_this_cmd(yy_lex_dt_cmd(yy_buf_lhead_char(), yy_lex_state()));
						continue;
					case 32: /* yy_lex_shf_sact_ */
					case 33: /* yy_lex_shf_sact_chg_ */
					case 34: /* yy_lex_shf_sact_rdc_ */
						if (yy_buf_lhead_unread())
						{
							if (yy_lex_is_done())
							{
								return;
							}
							if (yy_buf_lhead_char() != -1)
							{
								if (!yy_buf_lhead_to_read())
								{
									return;
								}
								yy_buf_read_lhead();
							}
						}
						if (yy_buf_lhead_char() != -1) /*completion char */
						{
							if (yy_buf_unread_len() < 0)
							{
								yy_buf_extend();
								yy_buf_reset();
							}
						}
						else if (yy_lex_is_done())
						{
							return;
						}
						yy_buf_mark_lhead_read();
						break;
					case 27: /* yy_lex_shf_ract_rdc_ */
						if (yy_buf_lhead_unread())
						{
							if (yy_lex_is_done())
							{
								return;
							}
							if (yy_buf_lhead_char() != -1)
							{
								if (!yy_buf_lhead_to_read())
								{
									return;
								}
								yy_buf_read_lhead();
							}
						}
						if (yy_buf_lhead_char() != -1) /*completion char */
						{
							if (yy_buf_unread_len() < 0)
							{
								yy_buf_extend();
								yy_buf_reset();
							}
						}
						else if (yy_lex_is_done())
						{
							return;
						}
						yy_buf_mark_lhead_read();
						yy_lex_type_macro(2);
						break;
					case 35: /* yy_lex_type_ract_rdc_ */
						yy_lex_type_macro(2);
						break;
					case 9: /* yy_lex_ract_ */
					case 10: /* yy_lex_ract_nx_ */
					case 15: /* yy_lex_sact_ */
					case 16: /* yy_lex_sact_nx_ */
						break;
					default:
						{
							string yy_lex_this_action_hex;
							yy_err.yy_err_number_string(out yy_lex_this_action_hex, yy_lex_this_cmd());
							string yy_lex_op_code_hex;
							yy_err.yy_err_number_string(out yy_lex_op_code_hex, yy_lex_cmd()[yy_lex_this_cmd()]);
							yy_err_report(yy_err_num_lex_opc_, new object[] { yy_lex_this_action_hex, yy_lex_op_code_hex });
							yy_lex_abort();
							return;
						}
				}

				/* opcodes with a semantic action: run the action, then finish the opcode */
				yy_lex_do_action(yy_lex_get_opnd(1));
				switch (yy_lex_cmd()[yy_lex_this_cmd()])
				{
					case 10: /* yy_lex_ract_nx_ */
					case 16: /* yy_lex_sact_nx_ */
						yy_lex_this_cmd(yy_lex_get_opnd(2));
						continue;
					case 33: /* yy_lex_shf_sact_chg_ */
						yy_lex_chg_macro(2);
						break;
					case 34: /* yy_lex_shf_sact_rdc_ */
						yy_lex_type_macro(2);
						yy_lex_rdc_macro();
						break;
					case 27: /* yy_lex_shf_ract_rdc_ */
					case 35: /* yy_lex_type_ract_rdc_ */
						yy_lex_rdc_macro();
						break;
					case 9: /* yy_lex_ract_ */
					case 15: /* yy_lex_sact_ */
					case 32: /* yy_lex_shf_sact_ */
						break;
					default:
						{
							string yy_lex_this_action_hex;
							yy_err.yy_err_number_string(out yy_lex_this_action_hex, yy_lex_this_cmd());
							string yy_lex_op_code_hex;
							yy_err.yy_err_number_string(out yy_lex_op_code_hex, yy_lex_cmd()[yy_lex_this_cmd()]);
							yy_err_report(yy_err_num_lex_opc_ovr_, new object[] { yy_lex_this_action_hex, yy_lex_op_code_hex });
							yy_lex_abort();
							return;
						}
				}
				if (yy_buf_lhead_unread())
				{
					if (yy_lex_is_done())
					{
						return;
					}
					if (yy_buf_lhead_char() != -1)
					{
						if (!yy_buf_lhead_to_read())
						{
							return;
						}
						yy_buf_read_lhead();
					}
				}
				yy_lex_this_cmd(yy_lex_dt_cmd(yy_buf_lhead_char(), yy_lex_state()));
			}
		} /* end of yy_lex_engine */

	}; /* end class yy_lex_obj_small */
} /* end namespace yy_lol */
