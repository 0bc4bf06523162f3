using System.CodeDom.Compiler;

namespace yy_lol {
[GeneratedCode("Yacc++", "2.5.18.0")]
public class yy_syna_display_assists_dflt_obj : yy_syna_display_assists_obj



{
	protected bool yy_this_syna_display_assists;

	public yy_syna_display_assists_dflt_obj( bool yy_new_syna_display_assists )
	

	{
		yy_this_syna_display_assists = yy_new_syna_display_assists;
	}

	public yy_syna_display_assists_dflt_obj()
	


	{
		yy_this_syna_display_assists = false;
	}

	public override bool yy_syna_display_assists() {
		return yy_this_syna_display_assists;
	}

	public override bool yy_syna_display_assists( bool yy_new_syna_display_assists )
	
	

	{
		yy_this_syna_display_assists = yy_new_syna_display_assists;
		return yy_this_syna_display_assists;
	}
}}
