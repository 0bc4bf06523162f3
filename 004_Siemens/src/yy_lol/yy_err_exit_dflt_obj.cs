using System.CodeDom.Compiler;
using System;

namespace yy_lol {
[GeneratedCode("Yacc++", "2.5.18.0")]
public class yy_err_exit_dflt_obj : yy_err_exit_gen_obj


{
	public yy_err_exit_dflt_obj( yy_err_redir_ptr yy_new_err_ptr ) : 
 base(yy_new_err_ptr)


	{
	}

	public yy_err_exit_dflt_obj()
	

	{
		
	}

	public override void yy_err_exit() {
		base.yy_err_exit();

		if( yy_this_err_ptr == null ) {
			return;
		}

		yy_err_highest_severity_ptr yy_severity_obj = yy_this_err_ptr;
		if( yy_severity_obj != null ) {
			Environment.Exit( yy_severity_obj.yy_err_highest_severity_found() );
		} else {
			Environment.Exit( 0 );
		}
	}
}}
