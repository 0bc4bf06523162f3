using System.CodeDom.Compiler;

namespace yy_lol {
[GeneratedCode("Yacc++", "2.5.18.0")]
public class yy_syna_display_assists_redir_obj : yy_syna_display_assists_obj



{
	protected yy_syna_display_assists_ptr yy_this_syna_display_assists_ptr;

	public yy_syna_display_assists_redir_obj( yy_syna_display_assists_ptr yy_new_syna_display_assists_ptr )
	

	{
		yy_this_syna_display_assists_ptr = yy_new_syna_display_assists_ptr;
	}

	public yy_syna_display_assists_redir_obj()
	


	{
		yy_this_syna_display_assists_ptr = null;
	}

	public yy_syna_display_assists_ptr yy_redir_syna_display_assists_ptr()
	


	{
		return yy_this_syna_display_assists_ptr;
	}

	public virtual yy_syna_display_assists_ptr yy_redir_syna_display_assists_ptr( yy_syna_display_assists_ptr yy_new_syna_display_assists_ptr )
	

	{
		yy_this_syna_display_assists_ptr = yy_new_syna_display_assists_ptr;
		return yy_this_syna_display_assists_ptr;
	}

	public override bool yy_syna_display_assists( bool yy_new_syna_display_assists )
	
	

	{
		return yy_this_syna_display_assists_ptr != null && yy_this_syna_display_assists_ptr.yy_syna_display_assists( yy_new_syna_display_assists );
	}

	public override bool yy_syna_display_assists() {
		return yy_this_syna_display_assists_ptr != null && yy_this_syna_display_assists_ptr.yy_syna_display_assists();
	}
}}
