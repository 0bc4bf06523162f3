using System.CodeDom.Compiler;
using System;

namespace yy_lol {
[GeneratedCode("Yacc++", "2.5.18.0")]
public class yy_cmd_dflt_obj : yy_cmd_obj, yy_cmd_dflt_ptr


{
	protected int yy_argc;
	protected int yy_arg_num;
	protected string[] yy_argv;
	protected string[] yy_paths;
	protected string yy_filename;
	protected yy_err_dflt_ptr yy_this_err_obj;
	protected yy_inp_cstream_ptr yy_this_inp_obj;
	public string[] yy_cmd_file_suffixes = new string[] {""};
	public String yy_cmd_switch_chars = "-";
	public yy_cmd_dflt_obj( yy_inp_cstream_ptr yy_new_inp, yy_err_dflt_ptr yy_new_err )
	




	{
		yy_argc = 0;
		yy_arg_num = 0;
		yy_argv = null;
		yy_paths = null;
		yy_filename = null;
		yy_this_err_obj = yy_new_err;
		yy_this_inp_obj = yy_new_inp;
	}

	public yy_cmd_dflt_obj( yy_inp_cstream_ptr yy_new_inp )
	





	{
		yy_argc = 0;
		yy_arg_num = 0;
		yy_argv = null;
		yy_paths = null;
		yy_filename = null;
		yy_this_err_obj = null;
		yy_this_inp_obj = yy_new_inp;
	}

	public yy_cmd_dflt_obj()
	




	{
		yy_argc = 0;
		yy_arg_num = 0;
		yy_argv = null;
		yy_paths = null;
		yy_filename = null;
		yy_this_err_obj = null;
		yy_this_inp_obj = null;
	}

	public virtual String yy_cmd_filename()
	


	{
		return yy_filename;
	}


	public virtual String yy_cmd_filename( String yy_new_filename )
	

	{
		yy_filename = yy_new_filename;
		 









return yy_filename;
	}

	public virtual String[] yy_cmd_paths()
	


	{
		return yy_paths;
	}


	public virtual String[] yy_cmd_paths( String[] yy_new_paths )
	

	{
		if( yy_paths != null ) {
			for( int yyIter = 0; yy_paths[ yyIter ] != null; yyIter++ )
				yy_paths[ yyIter ] = null;
		}
		yy_paths = yy_new_paths;
		 









return yy_paths;
	}

	public virtual String[] yy_cmd_paths_extend( String yy_new_path )
	

	{
		if( yy_new_path == null ) {
			 








			return yy_paths;
		}
		if( yy_paths == null ) {
			yy_paths = new String[ 2 ];
			if( yy_paths == null ) {
				yy_err.yy_err_report( yy_const.yy_err_num_no_memory_, new Object[] {} );
				 













				return yy_paths;
			}
			yy_paths[ 1 ] = null;
			yy_paths[ 0 ] = yy_new_path;
		} else {
			int yy_new_length = yy_paths.Length + 1;
			String[] yy_new_paths = new String[ yy_new_length ];
			if( yy_new_paths == null ) {
				yy_err.yy_err_report( yy_const.yy_err_num_no_memory_, new Object[] {} );
				 













				return yy_paths;
			}
			for( int yyIter = 0; yyIter < yy_new_length - 2; yyIter++ )
				yy_new_paths[ yyIter ] = yy_paths[ yyIter ];
			yy_new_paths[ yy_new_length - 2 ] = yy_new_path;
			yy_new_paths[ yy_new_length - 1 ] = null;
			yy_paths = yy_new_paths;
		}
		 









return yy_paths;
	}

	public override void yy_cmd_line( int yy_new_argc, String[] yy_new_argv )
	

	{
		if( yy_this_err_obj == null ) {
			yy_this_err_obj = (yy_err_dflt_ptr)yy_err.yy_err_failsafe_obj();
		}
		
		if( yy_this_err_obj != null )
			yy_this_err_obj.yy_err_push_location( this );
		

		yy_argc = yy_new_argc;
		yy_argv = yy_new_argv;
		yy_arg_num = 0;
		while( yy_arg_num < yy_argc ) {
			String yy_opt;
			if( yy_cmd_switch_chars.IndexOf( yy_argv[ yy_arg_num ][0] ) == -1 ) {
				if( yy_filename != null ) {
					yy_err.yy_err_report( yy_const.yy_err_num_2_input_files_, new Object[] { 

yy_argv[ yy_arg_num ]} );
			
				} else {
					yy_this_inp_obj.yy_inp_is_file(yy_argv[yy_arg_num], yy_cmd_file_suffixes);
					yy_filename = ((yy_inp_ptr)yy_this_inp_obj).yy_inp_filename();
				}
			} else {
				int yyIter;

				yy_opt = yy_argv[ yy_arg_num ].Substring(1);
				for( yyIter = 0; yyIter < yy_opt.Length; yyIter++ ) {
					if( yy_opt[ yyIter ] >= 'A' && yy_opt[ yyIter ] <= 'Z' ) {
						yy_opt = yy_argv[yy_arg_num].Substring(1);
						yy_opt = yy_opt.ToLower();
						break;
					}
				}
				if( yy_opt.Equals( "h".ToLower() ) || yy_opt.Equals( "help".ToLower()  ) ) {
					yy_help yy_this_help;

					yy_this_help = new yy_help(); 

					System.Environment.Exit( 0 );
				} else 
				if( yy_opt.Equals( "a".ToLower() ) || yy_opt.Equals( "assist".ToLower()  ) ) {
					((yy_syna_display_assists_ptr)yy_this_err_obj).yy_syna_display_assists(true);
				} else 
				if( yy_opt.Equals( "na".ToLower() ) || yy_opt.Equals( "no_assist".ToLower()  ) ) {
					((yy_syna_display_assists_ptr)yy_this_err_obj).yy_syna_display_assists(false);
				} else 
				if( yy_opt.Equals( "af".ToLower() ) || yy_opt.Equals( "assistfile".ToLower()  ) ) {
					if( yy_argc <= yy_arg_num + 1
|| 	yy_cmd_switch_chars.IndexOf( yy_argv[ yy_arg_num + 1 ][0] ) != -1) {
						yy_err.yy_err_report( yy_const.yy_err_num_opt_req_file_, new Object[] {

								yy_argv[ yy_arg_num ]
					} );
					} else {
						yy_opt = null;

						yy_arg_num++;
						yy_this_err_obj.yy_err_syna_filename( yy_argv[ yy_arg_num ] );
					}
				} else 
				if( yy_opt.Equals( "naf".ToLower() ) || yy_opt.Equals( "no_assistfile".ToLower()  ) ) {
					yy_this_err_obj.yy_err_syna_filename( (String)null );
				} else 
				if( yy_opt.Equals( "ef".ToLower() ) || yy_opt.Equals( "errorfile".ToLower()  ) ) {
					if( yy_argc <= yy_arg_num + 1
|| 	yy_cmd_switch_chars.IndexOf( yy_argv[ yy_arg_num + 1 ][0] ) != -1) {
						yy_err.yy_err_report( yy_const.yy_err_num_opt_req_file_, new Object[] {

								yy_argv[ yy_arg_num ]
					} );
					} else {
						yy_opt = null;

						yy_arg_num++;
						yy_this_err_obj.yy_err_filename( yy_argv[ yy_arg_num ] );
					}
				} else 
				if( yy_opt.Equals( "nef".ToLower() ) || yy_opt.Equals( "no_errorfile".ToLower()  ) ) {
					yy_this_err_obj.yy_err_filename( (String)null );
				} else 
				if( yy_opt.Equals( "i".ToLower() ) || yy_opt.Equals( "include".ToLower()  ) ) {
					if( yy_argc <= yy_arg_num + 1
|| 	yy_cmd_switch_chars.IndexOf( yy_argv[ yy_arg_num + 1 ][0] ) != -1) {
						yy_err.yy_err_report( yy_const.yy_err_num_opt_req_dir_, new Object[] { 

								yy_argv[ yy_arg_num ] 
					} );
					} else {
						yy_opt = null;

						yy_arg_num++;
						yy_cmd_paths_extend( yy_argv[ yy_arg_num ] );
					}
				} else 
				if( yy_opt.Length > 0 && 'i' == yy_argv[ yy_arg_num ][1] ) {
					yy_cmd_paths_extend( yy_argv[ yy_arg_num ].Substring(2) );
				} else 
				if( yy_opt.Equals( "me".ToLower() ) || yy_opt.Equals( "max_errors".ToLower()  ) ) {
					int yy_count;

					if( yy_argc <= yy_arg_num + 1
) {
						yy_err.yy_err_report( yy_const.yy_err_num_opt_req_num_, new Object[] { 

								yy_argv[ yy_arg_num ]
					} );
					} else {
						yy_opt = null;

						yy_arg_num++;
						if( !int.TryParse(yy_argv[yy_arg_num], out yy_count) ) {
							yy_err.yy_err_report( yy_const.yy_err_num_opt_req_num_, new Object[] {
									yy_argv[ yy_arg_num - 1 ]
						} );
						} else if( yy_count < 1 ) {
							yy_err.yy_err_report( yy_const.yy_err_num_max_err_small_, new Object[] {
									yy_argv[ yy_arg_num ], yy_err.yy_err_number_string(yy_const.yy_err_max_errors_)
						} );
							((yy_err_max_errors_ptr)yy_this_err_obj).yy_err_max_errors_allowed(yy_const.yy_err_max_errors_);
						} else {
							((yy_err_max_errors_ptr)yy_this_err_obj).yy_err_max_errors_allowed(yy_count);
						}
					}
				} else 
				if( yy_opt.Equals( "mw".ToLower() ) || yy_opt.Equals( "max_warnings".ToLower()  ) ) {
					int yy_count;

					if( yy_argc <= yy_arg_num + 1
) {
						yy_err.yy_err_report( yy_const.yy_err_num_opt_req_num_, new Object[] { 

								yy_argv[ yy_arg_num ]
					} );
					} else {
						yy_opt = null;

						yy_arg_num++;
						if( !int.TryParse(yy_argv[yy_arg_num], out yy_count) ) {
							yy_err.yy_err_report( yy_const.yy_err_num_opt_req_num_, new Object[] {
									yy_argv[ yy_arg_num - 1 ]
						} );
						} else if( yy_count < 1 ) {
							yy_err.yy_err_report( yy_const.yy_err_num_max_warn_small_, new Object[] {
									yy_argv[ yy_arg_num ], yy_err.yy_err_number_string(yy_const.yy_err_max_warnings_)
						} );
							((yy_err_max_warnings_ptr)yy_this_err_obj).yy_err_max_warnings_allowed(yy_const.yy_err_max_warnings_);
						} else {
							((yy_err_max_warnings_ptr)yy_this_err_obj).yy_err_max_warnings_allowed(yy_count);
						}
					}
				} else 
				if( yy_opt.Equals( "md".ToLower() ) || yy_opt.Equals( "min_display".ToLower()  ) ) {
					int yy_count;

					if( yy_argc <= yy_arg_num + 1
) {
						yy_err.yy_err_report( yy_const.yy_err_num_opt_req_num_, new Object[] { 

								yy_argv[ yy_arg_num ]
					} );
					} else {
						yy_opt = null;

						yy_arg_num++;
						if( !int.TryParse(yy_argv[yy_arg_num], out yy_count) ) {
							yy_err.yy_err_report( yy_const.yy_err_num_opt_req_num_, new Object[] {
									yy_argv[ yy_arg_num - 1 ]
						} );
						} else if( yy_count > yy_const.yy_err_severity_max_ ) {
							yy_err.yy_err_report( yy_const.yy_err_num_min_disp_large_, new Object[] {
									yy_argv[ yy_arg_num ], yy_err.yy_err_number_string(yy_const.yy_err_min_display_)
						} );
							((yy_err_min_display_ptr)yy_this_err_obj).yy_err_min_severity_to_display(yy_const.yy_err_min_display_);
						} else if( yy_count < 0 ) {
							yy_err.yy_err_report( yy_const.yy_err_num_min_disp_small_, new Object[] {
									yy_argv[ yy_arg_num ], yy_err.yy_err_number_string(yy_const.yy_err_min_display_)
						} );
							((yy_err_min_display_ptr)yy_this_err_obj).yy_err_min_severity_to_display(yy_const.yy_err_min_display_);
						} else {
							((yy_err_min_display_ptr)yy_this_err_obj).yy_err_min_severity_to_display(yy_count);
						}
					}
				} else 
				if( yy_opt.Equals( "mf".ToLower() ) || yy_opt.Equals( "min_fail".ToLower()  ) ) {
					int yy_count;

					if( yy_argc <= yy_arg_num + 1) {
						yy_err.yy_err_report( yy_const.yy_err_num_opt_req_num_, new Object[] {

								yy_argv[ yy_arg_num ]
					} );
					} else {
						yy_opt = null;

						yy_arg_num++;
						if( !int.TryParse(yy_argv[yy_arg_num], out yy_count) ) {
							yy_err.yy_err_report( yy_const.yy_err_num_opt_req_num_, new Object[] {
									yy_argv[ yy_arg_num - 1 ]
						} );
						} else if( yy_count > yy_const.yy_err_severity_max_ ) {
							yy_err.yy_err_report( yy_const.yy_err_num_min_fail_large_, new Object[] {
									yy_argv[ yy_arg_num ], yy_const.yy_err_min_fail_
						} );
							((yy_err_min_fail_ptr)yy_this_err_obj).yy_err_min_severity_to_fail(yy_const.yy_err_min_fail_);
						} else if( yy_count < 0 ) {
							yy_err.yy_err_report( yy_const.yy_err_num_min_fail_small_, new Object[] {
									yy_argv[ yy_arg_num ], yy_const.yy_err_min_fail_
						} );
							((yy_err_min_fail_ptr)yy_this_err_obj).yy_err_min_severity_to_fail(yy_const.yy_err_min_fail_);
						} else {
							((yy_err_min_fail_ptr)yy_this_err_obj).yy_err_min_severity_to_fail(yy_count);
						}
					}
				} else {
					yy_err.yy_err_report( yy_const.yy_err_num_unknown_opt_, new Object[] { 

yy_argv[ yy_arg_num ]} );
			
				}
			}

			yy_arg_num++;
		}
		if( yy_this_inp_obj.yy_inp_not_attached() ) {
			yy_err.yy_err_report( yy_const.yy_err_num_no_input_file_, new Object[] {} );
		}

		if( yy_this_err_obj != null )
			yy_this_err_obj.yy_err_pop_location();
		
	}

	public override bool yy_loc_print_self( yy_err_ptr yy_this_err )
	



	{
		if( yy_arg_num < 0 || yy_argc <= yy_arg_num ) {
			return yy_this_err.yy_err_printf( "command line, ", new Object[] {} );
		} else if( yy_argv[ yy_arg_num ] == null ) {
			return yy_this_err.yy_err_printf( "command line argument %d, ", new Object[] {
			 yy_arg_num});
		} else {
			return yy_this_err.yy_err_printf( "command line argument %d \"%s\", ", new Object[] {
			 yy_arg_num ,
			 yy_argv[ yy_arg_num ]});
		}
	}
}}
