using System.Drawing.Printing;
using System.Runtime.ConstrainedExecution;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Model.DataBlockInternal;
using Siemens.Welrator.Lang.Model.DataBlockPublic;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.CommonInternal;
using Siemens.Welrator.Lang.Model.CommonPublic;
using Siemens.Welrator.Lang.Model.OrganizationBlockInternal;
using Siemens.Welrator.Lang.Model.OrganizationBlockPublic;
using Siemens.Welrator.Lang.Model.FunctionInternal;
using Siemens.Welrator.Lang.Model.FunctionPublic;
using Siemens.Welrator.Lang.Model.FunctionBlockInternal;
using Siemens.Welrator.Lang.Model.FunctionBlockPublic;
using Siemens.Welrator.Lang.Model.Engineering__;
using Siemens.Welrator.Lang.Model.Project__;
using Siemens.Welrator.Lang.Model.CPUPublic;
using Siemens.Welrator.Lang.Model.CPUInternal;
using Siemens.Welrator.Lang.Model.Statement__;
using Siemens.Welrator.Lang.Model.Expression__;
using Siemens.Welrator.Lang.Model.Variables__;
using Siemens.Welrator.Lang.Model.Types__;
using Siemens.Welrator.Lang.Model.LADPublic;
using Siemens.Welrator.Lang.Model.FBDPublic;
using Siemens.Welrator.Lang.Model.BRIVOBEXPublic;
using Siemens.Welrator.Lang.Model.STLPublic;
using Siemens.Welrator.Lang.Model.GRAPHPublic;
using Siemens.Welrator.Lang.Model.FLDiagram;
using Siemens.Welrator.Lang.Model.FLDiagram.STLInternal;
using Siemens.Welrator.Lang.Model.FLDiagram.STLPublic;
using Siemens.Welrator.Lang.Model.FLDiagram.LADInternal;
using Siemens.Welrator.Lang.Model.FLDiagram.LADPublic;
using Siemens.Welrator.Lang.Model.FLDiagram.BRIVOBEXInternal;
using Siemens.Welrator.Lang.Model.FLDiagram.BRIVOBEXPublic;
using Siemens.Welrator.Lang.Model.FLDiagram.GRAPHInternal;
using Siemens.Welrator.Lang.Model.FLDiagram.GRAPHPublic;
using Siemens.Welrator.Lang.ModelHierarchies;
using Siemens.Welrator.Lang.Model.STLInternal;
using Siemens.Welrator.Lang.Model.BRIVOBEXInternal;

namespace yy_lol
{
	/// <summary>
	/// To change this generated code modify the 
	/// Welrator.Lang.CMI.CMIGrammar.xml file.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("Yacc++","2.5.18.0")]
	public class yy_err_total_errors_redir_obj : yy_err_total_errors_obj
	{
		 protected yy_err_total_errors_ptr yy_this_err_total_errors_ptr;

		 public yy_err_total_errors_redir_obj(yy_err_total_errors_ptr yy_new_err_total_errors_ptr):base()
		 {
		  //  class yy_err_total_errors_redir_obj : public yy_err_total_errors_obj
		  yy_this_err_total_errors_ptr = yy_new_err_total_errors_ptr;
		 } /* end constructor yy_err_total_errors_redir_obj */
		 public yy_err_total_errors_redir_obj():base()
		 {
		  //  class yy_err_total_errors_redir_obj : public yy_err_total_errors_obj
		  yy_this_err_total_errors_ptr = null;
		 } /* end constructor yy_err_total_errors_redir_obj */

		#pragma warning disable 109
		public override int yy_err_total_errors_found()
		{
		  //  int yy_err_total_errors_found (void);
		  if (yy_this_err_total_errors_ptr != null)
		   return yy_this_err_total_errors_ptr.yy_err_total_errors_found();
		  return 0;
		} /* end method yy_err_total_errors_found */
		 public override  int yy_err_total_errors_found(int yy_new_err_total_errors_found)
		 {
		  //  int yy_err_total_errors_found (int yy_new_err_total_errors_found);
		  if (yy_this_err_total_errors_ptr != null)
		    return yy_this_err_total_errors_ptr.yy_err_total_errors_found(yy_new_err_total_errors_found);
		    return 0;
		 } /* end method yy_err_total_errors_found */
		#pragma warning restore 109

		 public yy_err_total_errors_ptr yy_redir_err_total_errors_ptr()
		 {
		  //  yy_err_total_errors_ptr& yy_redir_err_total_errors_ptr (void);
		  return yy_this_err_total_errors_ptr;
		 } /* end method yy_redir_err_total_errors_ptr */
		 public virtual yy_err_total_errors_ptr yy_redir_err_total_errors_ptr(yy_err_total_errors_ptr yy_new_err_total_errors_ptr)
		 {
		  //  yy_err_total_errors_ptr& yy_redir_err_total_errors_ptr (yy_err_total_errors_ptr yy_new_err_total_errors_ptr);
		  yy_this_err_total_errors_ptr = yy_new_err_total_errors_ptr;
		  return yy_this_err_total_errors_ptr;
		 } /* end method yy_redir_err_total_errors_ptr */

	} /* end class yy_err_total_errors_redir_obj */

}

namespace yy_lol
{

	/// <summary>
	/// To change this generated code modify the 
	/// Welrator.Lang.CMI.CMIGrammar.xml file.
	/// </summary>
	public class yy_err_total_warnings_obj : yy_err_total_warnings_ptr
	{
		 #pragma warning disable 109
		 public virtual int yy_err_total_warnings_found()
		 {
		  //  int yy_err_total_warnings_found (void);
		  return 0;
		 } /* end method yy_err_total_warnings_found */
		 public virtual int yy_err_total_warnings_found(int yy_new_err_total_warnings_found)
		 {
		  //  int yy_err_total_warnings_found (int yy_new_err_total_warnings_found);
		  return 0;
		 } /* end method yy_err_total_warnings_found */
		 #pragma warning restore 109

		 public yy_err_total_warnings_obj():base()
		 {
		  //  class yy_err_total_warnings_obj : public yy_err_total_warnings_ptr
		 } /* end constructor yy_err_total_warnings_obj */

	} /* end class yy_err_total_warnings_obj */

}

namespace yy_lol
{

	/// <summary>
	/// To change this generated code modify the 
	/// Welrator.Lang.CMI.CMIGrammar.xml file.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("Yacc++","2.5.18.0")]
	public class yy_err_total_warnings_dflt_obj : yy_err_total_warnings_obj
	{
		 protected int yy_this_err_total_warnings_found;

		 public yy_err_total_warnings_dflt_obj(int yy_new_err_total_warnings_found):base()
		 {
		  //  class yy_err_total_warnings_dflt_obj : public yy_err_total_warnings_obj
		  yy_this_err_total_warnings_found = yy_new_err_total_warnings_found;
		 } /* end constructor yy_err_total_warnings_dflt_obj */
		 public yy_err_total_warnings_dflt_obj():base()
		 {
		  //  class yy_err_total_warnings_dflt_obj : public yy_err_total_warnings_obj
		  yy_this_err_total_warnings_found = 0;
		 } /* end constructor yy_err_total_warnings_dflt_obj */

		#pragma warning disable 109
		public override int yy_err_total_warnings_found()
		{
		  //  int yy_err_total_warnings_found (void);
		  return yy_this_err_total_warnings_found;
		} /* end method yy_err_total_warnings_found */
		 public override  int yy_err_total_warnings_found(int yy_new_err_total_warnings_found)
		 {
		  //  int yy_err_total_warnings_found (int yy_new_err_total_warnings_found);
		  yy_this_err_total_warnings_found = yy_new_err_total_warnings_found;
		  return yy_this_err_total_warnings_found;
		 } /* end method yy_err_total_warnings_found */
		#pragma warning restore 109

	} /* end class yy_err_total_warnings_dflt_obj */

}

namespace yy_lol
{

	/// <summary>
	/// To change this generated code modify the 
	/// Welrator.Lang.CMI.CMIGrammar.xml file.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("Yacc++","2.5.18.0")]
	public class yy_err_total_warnings_redir_obj : yy_err_total_warnings_obj
	{
		 protected yy_err_total_warnings_ptr yy_this_err_total_warnings_ptr;

		 public yy_err_total_warnings_redir_obj(yy_err_total_warnings_ptr yy_new_err_total_warnings_ptr):base()
		 {
		  //  class yy_err_total_warnings_redir_obj : public yy_err_total_warnings_obj
		  yy_this_err_total_warnings_ptr = yy_new_err_total_warnings_ptr;
		 } /* end constructor yy_err_total_warnings_redir_obj */
		 public yy_err_total_warnings_redir_obj():base()
		 {
		  //  class yy_err_total_warnings_redir_obj : public yy_err_total_warnings_obj
		  yy_this_err_total_warnings_ptr = null;
		 } /* end constructor yy_err_total_warnings_redir_obj */

		 public override int yy_err_total_warnings_found()
		 {
		  //  int yy_err_total_warnings_found (void);
		  if (yy_this_err_total_warnings_ptr != null)
		   return yy_this_err_total_warnings_ptr.yy_err_total_warnings_found();
		  return 0;
		 } /* end method yy_err_total_warnings_found */
		 public override int yy_err_total_warnings_found(int yy_new_err_total_warnings_found)
		 {
		  //  int yy_err_total_warnings_found (int yy_new_err_total_warnings_found);
		  if (yy_this_err_total_warnings_ptr != null)
		   return yy_this_err_total_warnings_ptr.yy_err_total_warnings_found(yy_new_err_total_warnings_found);
		  return 0;
		 } /* end method yy_err_total_warnings_found */
		 public yy_err_total_warnings_ptr yy_redir_err_total_warnings_ptr()
		 {
		  //  yy_err_total_warnings_ptr& yy_redir_err_total_warnings_ptr (void);
		  return yy_this_err_total_warnings_ptr;
		 } /* end method yy_redir_err_total_warnings_ptr */
		 public virtual yy_err_total_warnings_ptr yy_redir_err_total_warnings_ptr(yy_err_total_warnings_ptr yy_new_err_total_warnings_ptr)
		 {
		  //  yy_err_total_warnings_ptr& yy_redir_err_total_warnings_ptr (yy_err_total_warnings_ptr yy_new_err_total_warnings_ptr);
		  yy_this_err_total_warnings_ptr = yy_new_err_total_warnings_ptr;
		  return yy_this_err_total_warnings_ptr;
		 } /* end method yy_redir_err_total_warnings_ptr */

	} /* end class yy_err_total_warnings_redir_obj */

}

namespace yy_lol
{

	/// <summary>
	/// To change this generated code modify the 
	/// Welrator.Lang.CMI.CMIGrammar.xml file.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("Yacc++","2.5.18.0")]
	public class yy_help
	{
		 public yy_help()
		 {
		  //  class yy_help
		  //  yy_help::yy_help (void)

		  yy_err.yy_err_printf ("\nInvoking PROG\n\n");

		  yy_err.yy_err_printf ("    prog ( -option )* filename ( -option )* \n\n");

		  yy_err.yy_err_printf ("Example:   prog prog.tst -nef -max_errors 15\n\n");

		  yy_err.yy_err_printf ("OPTIONS (asterisk indicates default)\n");
		  yy_err.yy_err_printf ("         2nd line shows abbreviated form\n\n");

		  yy_err.yy_err_printf ("-assist*, -no_assist\n");
		  yy_err.yy_err_printf ("-a*,      -na\n");
		  yy_err.yy_err_printf ("    provides syntax assists on error messages\n\n");

		  yy_err.yy_err_printf ("-assistfile pathname, -no_assistfile*\n");
		  yy_err.yy_err_printf ("-af pathname,         -naf*\n");
		  yy_err.yy_err_printf ("    provides alternate syntax assist file\n\n");

		  yy_err.yy_err_printf ("-errorfile pathname, -no_errorfile*\n");
		  yy_err.yy_err_printf ("-ef pathname,        -nef*\n");
		  yy_err.yy_err_printf ("    provides alternate errorfile\n\n");

		  yy_err.yy_err_printf ("-max_errors n  (defaults to -max_errors 25)\n");
		  yy_err.yy_err_printf ("-me n\n");
		  yy_err.yy_err_printf ("    instructs prog to abort after \"n\" errors\n\n");

		  yy_err.yy_err_printf ("-max_warnings n  (defaults to -max_warnings 100)\n");
		  yy_err.yy_err_printf ("-mw n\n");
		  yy_err.yy_err_printf ("    instructs prog to abort after \"n\" warnings\n\n");

		  yy_err.yy_err_printf ("-min_display n (defaults to -min_display 1)\n");
		  yy_err.yy_err_printf ("-md n\n");
		  yy_err.yy_err_printf ("    instructs prog to report errors of severity \"n\" and above\n\n");

		  yy_err.yy_err_printf ("-help\n");
		  yy_err.yy_err_printf ("-h\n");
		  yy_err.yy_err_printf ("    generates this message\n\n");

		 } /* end method yy_help::yy_help */

	} /* end class yy_help */

}

namespace yy_lol
{

	/// <summary>
	/// To change this generated code modify the 
	/// Welrator.Lang.CMI.CMIGrammar.xml file.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("Yacc++","2.5.18.0")]
	public abstract class yy_inp_obj : yy_loc_obj, yy_inp_ptr, yy_loc_ptr, yy_loc_print_ptr
	{
		 protected yy_buf_ptr yy_this_buf_obj;
		 protected yy_err_ptr yy_this_err_obj;
		 protected yy_lex_ptr yy_this_lex_obj;
		 protected yy_inp_ptr yy_prev_ptr;
		 protected int yy_buf_state;
		 protected const int yy_inp_buf_state_init_ = 0;
		 protected const int yy_inp_buf_state_open_ = 1;
		 protected const int yy_inp_buf_state_lexer_ = 2;
		 protected const int yy_inp_buf_state_lexer_and_open_ = 3;
		 protected const int yy_inp_buf_state_nested_ = 4;
		 protected const int yy_inp_buf_state_nested_open_ = 5;
		 protected const int yy_inp_buf_state_nested_lexer_ = 6;
		 protected const int yy_inp_buf_state_nested_lexer_and_open_ = 7;

		 public abstract void yy_inp_buf_fill();
		 public abstract long yy_inp_cur_offset(int yy_buf_char);
		 public abstract long yy_inp_cur_offset();

		 public yy_inp_obj():base()
		 {
		//  class yy_inp_obj
		//  yy_inp_obj::yy_inp_obj (void)
		  yy_this_buf_obj = null;
		  yy_this_err_obj = null;
		  yy_this_lex_obj = null;
		  yy_prev_ptr = null;
		  yy_buf_state = yy_inp_buf_state_init_;
		 } /* end constructor yy_inp_obj */

		 public yy_inp_obj(yy_err_ptr yy_this_err_ptr):base()
		 {
		//  class yy_inp_obj
		//  yy_inp_obj::yy_inp_obj (yy_err_ptr yy_this_err_ptr)
		  yy_this_buf_obj = null;
		  yy_this_err_obj = yy_this_err_ptr;
		  yy_this_lex_obj = null;
		  yy_prev_ptr = null;
		  yy_buf_state = yy_inp_buf_state_init_;
		  if (yy_this_err_ptr != null)
		    yy_this_err_ptr.yy_err_push_location(this);
		 } /* end constructor yy_inp_obj */

		 public yy_inp_obj(yy_inp_ptr yy_this_inp_ptr):base()
		 {
		//  class yy_inp_obj
		//  yy_inp_obj::yy_inp_obj (yy_inp_ptr yy_this_inp_ptr)
		  yy_this_buf_obj = null;
		  yy_this_err_obj = null;
		  yy_this_lex_obj = null;
		  yy_prev_ptr = yy_this_inp_ptr;
		  yy_buf_state = yy_inp_buf_state_init_;
		  if (yy_this_inp_ptr == null)
		    return;
		  yy_this_err_obj = yy_this_inp_ptr.yy_inp_cur_err();
		  if (yy_this_err_obj != null)
		    yy_this_err_obj.yy_err_push_location(this);
		  if ((yy_this_inp_ptr.yy_inp_buf_state() & yy_inp_obj.yy_inp_buf_state_lexer_) != 0)
		    {
		      yy_lex_ptr yy_temp_lex_ptr;
		      yy_temp_lex_ptr = yy_this_inp_ptr.yy_inp_cur_lex();
		      yy_this_inp_ptr.yy_inp_buf_save();
		      yy_inp_cur_lex(yy_temp_lex_ptr);
		    } /* end if */
		    else
		      yy_this_inp_ptr.yy_inp_buf_save();
		 } /* end constructor yy_inp_obj */

		 #pragma warning disable 109
		 public virtual bool yy_inp_attached()
		 {
		//  bool  yy_inp_attached (void);
		  return (yy_buf_state & yy_inp_buf_state_open_) != 0;
		 } /* end method yy_inp_attached */

		 public virtual yy_buf_ptr yy_inp_cur_buf()
		 {
		//  yy_buf_ptr& yy_inp_cur_buf (void);
		  return yy_this_buf_obj;
		 } /* end method yy_inp_cur_buf */

		 public virtual yy_buf_ptr yy_inp_cur_buf(yy_buf_ptr yy_new_buf_obj)
		 {
		//  yy_buf_ptr& yy_inp_cur_buf (yy_buf_ptr yy_new_buf_obj);
		  return yy_this_buf_obj = yy_new_buf_obj;
		 } /* end method yy_inp_cur_buf */

		 public virtual yy_err_ptr yy_inp_cur_err()
		 {
		//  yy_err_ptr& yy_inp_cur_err (void);
		  return yy_this_err_obj;
		 } /* end method yy_inp_cur_err */

		 public virtual yy_err_ptr yy_inp_cur_err(yy_err_ptr yy_new_err_obj)
		 {
		//  yy_err_ptr& yy_inp_cur_err (yy_err_ptr yy_new_err_obj);
		  return yy_this_err_obj = yy_new_err_obj;
		 } /* end method yy_inp_cur_err */

		 public virtual yy_lex_ptr yy_inp_cur_lex()
		 {
		//  yy_lex_ptr& yy_inp_cur_lex (void);
		  return yy_this_lex_obj;
		 } /* end method yy_inp_cur_lex */

		 public virtual string yy_inp_filename()
		 {
		//  char*& yy_inp_filename (void);
		  if (yy_this_buf_obj != null)
		    return ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_filename();
		  return null;
		 } /* end method yy_inp_filename */

		 public virtual string yy_inp_filename(string yy_new_filename)
		 {
		//  char*& yy_inp_filename (char* yy_new_filename);
		  if (yy_this_buf_obj != null)
		    return ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_filename(yy_new_filename);
		  return null;
		 } /* end method yy_inp_filename */

		 public virtual bool yy_inp_not_attached()
		 {
		//  bool  yy_inp_not_attached (void);
		  return (yy_buf_state & yy_inp_buf_state_open_) == 0;
		 } /* end method yy_inp_not_attached */

		 public virtual yy_inp_ptr yy_inp_prev_ptr()
		 {
		//  yy_inp_ptr& yy_inp_prev_ptr (void);
		  return yy_prev_ptr;
		 } /* end method yy_inp_prev_ptr */

		 public virtual yy_inp_ptr yy_inp_prev_ptr(yy_inp_ptr yy_new_prev_ptr)
		 {
		//  yy_inp_ptr& yy_inp_prev_ptr (yy_inp_ptr yy_new_prev_ptr);
		  return yy_prev_ptr = yy_new_prev_ptr;
		 } /* end method yy_inp_prev_ptr */

		 public virtual long yy_inp_cur_offset_as_stringpos(int yy_buf_char)
		 {
		//  yy_long yy_inp_cur_offset_as_stringpos (int yy_buf_char);
		  if (yy_this_buf_obj.yy_buf_start() == null)
		    return -1;
		  if (yy_buf_char != -1)
		    return yy_buf_char;
		  return (long)yy_this_buf_obj.yy_buf_tkn_end();
		 } /* end method yy_inp_cur_offset_as_stringpos */

		 public virtual long yy_inp_cur_offset_as_stringpos()
		 {
		//  yy_long yy_inp_cur_offset_as_stringpos (void);
		  if (yy_this_buf_obj.yy_buf_start() == null)
		    return -1;
		  return (long)yy_this_buf_obj.yy_buf_tkn_end();
		 } /* end method yy_inp_cur_offset_as_stringpos */

		 public virtual void yy_inp_buf_restore()
		 {
		//  void yy_inp_buf_restore (void);
		  yy_buf_state &= ~(yy_inp_buf_state_nested_);
		 } /* end method yy_inp_buf_restore */

		 public virtual void yy_inp_buf_save()
		 {
		//  void yy_inp_buf_save (void);
		  yy_buf_state |= yy_inp_buf_state_nested_;
		  if ((yy_buf_state & yy_inp_buf_state_lexer_) != 0)
		    yy_inp_cur_lex((yy_lex_ptr)null);
		 } /* end method yy_inp_buf_save */

		 public virtual bool yy_inp_close(bool yy_free_the_filename)
		 {
		//  bool yy_inp_close (TRUE_or_FALSE yy_free_the_filename);
		  if ((yy_buf_state & yy_inp_buf_state_open_) == 0)
		    return false;
		  if (yy_this_buf_obj.yy_buf_start() != null)
		    yy_this_buf_obj.yy_buf_start(null);
		  if ((yy_buf_state & yy_inp_buf_state_lexer_) == 0)
		    {
		      if (yy_this_buf_obj != null)
			yy_this_buf_obj = null;
		    } /* end if */
		    else
		      {
			yy_this_buf_obj = yy_this_lex_obj.yy_lex_cur_buf();
			yy_this_buf_obj.yy_buf_start(null);
			yy_this_buf_obj.yy_buf_init();
			if (yy_free_the_filename)
			  ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_filename(null);
		      } /* end else */
		  yy_buf_state &= ~(yy_inp_buf_state_open_);
		  return true;
		 } /* end method yy_inp_close */

		 public virtual yy_lex_ptr yy_inp_cur_lex(yy_lex_ptr yy_new_lex_obj)
		 {
		//  yy_lex_ptr& yy_inp_cur_lex (yy_lex_ptr yy_new_lex_obj);
		  if (yy_this_lex_obj == yy_new_lex_obj)
		    return yy_this_lex_obj;
		  
		  if (yy_this_lex_obj != null)
		    {
		      if ((yy_buf_state & yy_inp_buf_state_open_) != 0)
			{
			  yy_this_buf_obj = new yy_buf_obj();
			  if (yy_this_buf_obj == null)
			    {
			      yy_err_report(yy_err_num_no_memory_);
			      return null;
			    } /* end if */
			  yy_this_buf_obj = yy_this_lex_obj.yy_lex_cur_buf();
			  yy_this_lex_obj.yy_buf_loc_init();
			  yy_this_lex_obj.yy_buf_start(null);
			  yy_this_lex_obj.yy_buf_init();
			} /* end if */
			else
			  yy_this_buf_obj = null;
		      yy_this_lex_obj = null;
		      yy_buf_state &= ~(yy_inp_buf_state_lexer_);
		    } /* end if */
		  
		  if (yy_new_lex_obj == null)
		    return null;
		  yy_buf_state |= yy_inp_buf_state_lexer_;
		  if ((yy_buf_state & yy_inp_buf_state_open_) != 0)
		    {
		      yy_new_lex_obj.yy_lex_cur_buf(yy_this_buf_obj);
		      yy_this_buf_obj.yy_buf_start(null);
		      yy_this_buf_obj = yy_new_lex_obj.yy_lex_cur_buf();
		    } /* end if */
		    else
		      {
			yy_this_buf_obj = yy_new_lex_obj.yy_lex_cur_buf();
			yy_this_buf_obj.yy_buf_start(null);
			yy_this_buf_obj.yy_buf_init();
		      } /* end else */
		  
		  yy_new_lex_obj.yy_lex_cur_inp(this);
		  return yy_this_lex_obj = yy_new_lex_obj;
		} /* end method yy_inp_cur_lex */

		 public virtual void yy_inp_dmp(yy_err_ptr yy_new_err_obj, string yy_dmp_title)
		 {
		//  void yy_inp_dmp (yy_err_ptr yy_new_err_obj, char* yy_dmp_title);
		  if (yy_new_err_obj == null)
		    yy_new_err_obj = yy_err.yy_err_failsafe_obj();
		  yy_new_err_obj.yy_err_atomic_start();
		  if (yy_dmp_title != null)
		    yy_new_err_obj.yy_err_printf("TITLE: %s\n", yy_dmp_title);
		  yy_loc_print_self(yy_new_err_obj);
		  
		  switch(yy_buf_state)
		    {
		    case yy_inp_buf_state_init_:
		      yy_new_err_obj.yy_err_puts("buffer state=init\n");
		      break;
		    case yy_inp_buf_state_open_:
		      yy_new_err_obj.yy_err_puts("buffer state=open\n");
		      break;
		    case yy_inp_buf_state_lexer_:
		      yy_new_err_obj.yy_err_puts("buffer state=lexer\n");
		      break;
		    case yy_inp_buf_state_lexer_and_open_:
		      yy_new_err_obj.yy_err_puts("buffer state=lexer open\n");
		      break;
		    case yy_inp_buf_state_nested_:
		      yy_new_err_obj.yy_err_puts("buffer state=nested\n");
		      break;
		    case yy_inp_buf_state_nested_open_:
		      yy_new_err_obj.yy_err_puts("buffer state=nested open\n");
		      break;
		    case yy_inp_buf_state_nested_lexer_:
		      yy_new_err_obj.yy_err_puts("buffer state=nested lexer\n");
		      break;
		    case yy_inp_buf_state_nested_lexer_and_open_:
		      yy_new_err_obj.yy_err_puts("buffer state=nested lexer open\n");
		      break;
		    default:
		      yy_new_err_obj.yy_err_printf("Unknown buffer state=%d\n", yy_buf_state);
		      break;
		    } /* end switch */

		  if (yy_this_buf_obj != null)
		    yy_this_buf_obj.yy_buf_dmp(yy_new_err_obj, null);
		  yy_new_err_obj.yy_err_atomic_end();
		 } /* end method yy_inp_dmp */

		 public virtual bool yy_inp_open_buf()
		 {
		//  bool yy_inp_open_buf (void);
		  if ((yy_buf_state & yy_inp_buf_state_lexer_) == 0)
		    {
		      yy_this_buf_obj = new yy_buf_obj();
		      if (yy_this_buf_obj == null)
		        {
		          yy_err_report(yy_err_num_no_memory_);
		          return false;
		        } /* end if */
		    } /* end if */
		  int yy_yylen;
		  yy_yylen = yy_this_buf_obj.yy_buf_size();
		  yy_this_buf_obj.yy_buf_start(new char[yy_yylen + 1]);
		  if (yy_this_buf_obj.yy_buf_start() == null)
		    {
		      yy_err_report(yy_err_num_no_memory_);
		      return false;
		    } /* end if */
		  yy_this_buf_obj.yy_buf_init();
		  yy_buf_state |= yy_inp_buf_state_open_;
		  return true;
		 } /* end method yy_inp_open_buf */

		 public virtual bool yy_inp_open_buf_finish_setup(int yy_num_new_chars)
		 {
		//  bool yy_inp_open_buf_finish_setup (int yy_num_new_chars);
		  yy_this_buf_obj.yy_buf_end(yy_num_new_chars);
		  return true;
		 } /* end method yy_inp_open_buf_finish_setup */

		 public virtual void yy_inp_rewind()
		 {
		//  void yy_inp_rewind (void);
		  if (yy_prev_ptr != null)
		    {
		      yy_inp_ptr tmp_prev_inp;
				 
		      tmp_prev_inp = yy_prev_ptr;
		      yy_inp_close(true);
			tmp_prev_inp.yy_inp_rewind();
		      return;
		    } /* end if */
		  return;
		 } /* end method yy_inp_rewind */

		 public static bool yy_inp_valid_ptr(yy_inp_ptr yy_this_inp)
		 {
		//  static bool yy_inp_valid_ptr (yy_inp_ptr yy_this_inp);
		  if (yy_this_inp == null)
		    return false;
		  return yy_this_inp.yy_inp_valid_obj();
		 } /* end method yy_inp_valid_ptr */
		 public virtual bool yy_inp_valid_obj()
		 {
		//  bool yy_inp_valid_obj (void);
		  return true;
		 } /* end method yy_inp_valid_obj */
		 public virtual bool yy_err_report(int yy_err_num, params object[] yy_err_args)
		 {
		//  yy_bool yy_err_report (int yy_err_num, ...);
		  if (yy_inp_cur_err() == null)
		    return false;
		  bool That_all_folks;
		  That_all_folks = ((yy_err_report_ptr)yy_inp_cur_err()).yy_err_vreport(yy_err_num, yy_err_args);
		  return That_all_folks;
		 } /* end method yy_err_report */
		 #pragma warning restore 109

		 public override  bool yy_loc_print_self(yy_err_ptr yy_this_err)
		 {
		  //  bool yy_loc_print_self (yy_err_ptr yy_this_err);
		  if (yy_this_buf_obj != null)
		   return ((yy_loc_print_ptr)yy_this_buf_obj).yy_loc_print_self(yy_this_err);
		  if (yy_this_err != null)
		    return yy_this_err.yy_err_report(-12);
		  return false;
		 } /* end method yy_loc_print_self */

		 public int yy_inp_buf_state()
		 {
		//  int& yy_inp_buf_state (void);
		  return yy_buf_state;
		 } /* end method yy_inp_buf_state */
		 public int yy_inp_buf_state(int yy_new_buf_state)
		 {
		//  int& yy_inp_buf_state (int yy_new_buf_state);
		  return yy_buf_state = yy_new_buf_state;
		 } /* end method yy_inp_buf_state */

	} /* end class yy_inp_obj */

}

namespace yy_lol
{

	/// <summary>
	/// To change this generated code modify the 
	/// Welrator.Lang.CMI.CMIGrammar.xml file.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("Yacc++","2.5.18.0")]
	public class yy_inp_string_obj : yy_inp_obj
	{
		 protected enum yy_inp_string_token_max_display_chars_enum
		 {
		 yy_inp_string_token_max_display_chars_ = 40 }
		 #pragma warning disable 109
		 public yy_inp_string_obj():base()
		 {
		//  class yy_inp_string_obj : public yy_inp_obj
		 } /* end constructor yy_inp_string_obj */

		 public yy_inp_string_obj(yy_err_ptr yy_this_err):base(yy_this_err)
		 {
		//  class yy_inp_string_obj : public yy_inp_obj
		 } /* end constructor yy_inp_string_obj */

		 public yy_inp_string_obj(yy_inp_ptr yy_this_inp_ptr):base(yy_this_inp_ptr)
		 {
		//  class yy_inp_string_obj : public yy_inp_obj
		 } /* end constructor yy_inp_string_obj */

		 public override void yy_inp_buf_fill()
		 {
		//  void yy_inp_buf_fill (void);
		  yy_this_buf_obj.yy_buf_read(yy_this_buf_obj.yy_buf_end());
		  yy_this_buf_obj.yy_buf_eof_read(true);
		 } /* end method yy_inp_buf_fill */

		 public override bool yy_inp_close(bool yy_free_the_filename)
		 {
		//  bool yy_inp_close (TRUE_or_FALSE yy_free_the_filename);
		  if (yy_this_buf_obj != null && (yy_buf_state & yy_inp_buf_state_open_)!=0)
		    yy_this_buf_obj.yy_buf_start(null);
		  return base.yy_inp_close(yy_free_the_filename);
		 } /* end method yy_inp_close */

		 public override long yy_inp_cur_offset()
		 {
		//  yy_long yy_inp_cur_offset (void);
		  return yy_inp_cur_offset_as_stringpos();
		 } /* end method yy_inp_cur_offset */
		 public override long yy_inp_cur_offset(int yy_buf_char)
		 {
		//  yy_long yy_inp_cur_offset (int yy_buf_char);
		  return yy_inp_cur_offset_as_stringpos(yy_buf_char);
		 } /* end method yy_inp_cur_offset */
		 public virtual bool yy_inp_is_string(string yy_string_ptr)
		 {
		//  bool yy_inp_is_string (char* yy_string_ptr);
		  return yy_inp_is_string(yy_string_ptr, yy_string_ptr.Length );
		 } /* end method yy_inp_is_string */
		 public virtual bool yy_inp_is_string(string yy_string_ptr, int yy_strlen)
		 {
		//  bool yy_inp_is_string (char* yy_string_ptr, int yy_strlen);
		  return yy_inp_is_char_array(yy_string_ptr.ToCharArray(), yy_strlen);
		 } /* end method yy_inp_is_string */
		 public virtual bool yy_inp_is_char_array(char[] yy_char_array_ptr, int yy_strlen)
		 {
		//  bool yy_inp_is_char* yy_array (char* yy_char_array_ptr, int yy_strlen);
		  if ((yy_buf_state & yy_inp_buf_state_open_) != 0)
		    {
		      yy_err_report(14);
		      return false;
		    } /* end if */
		  if ((yy_buf_state & yy_inp_buf_state_lexer_) == 0)
		    {
		      yy_this_buf_obj = new yy_buf_obj();
		      if (yy_this_buf_obj == null)
		        {
		          yy_err_report(yy_err_num_no_memory_);
		          return false;
		        } /* end if */
		    } /* end if */
		     else
		      yy_this_buf_obj = yy_this_lex_obj.yy_lex_cur_buf();
		  yy_this_buf_obj.yy_buf_size(yy_strlen);
		  yy_this_buf_obj.yy_buf_start(yy_char_array_ptr);
		  yy_this_buf_obj.yy_buf_init();
		  yy_buf_state |= yy_inp_buf_state_open_;
		  return yy_inp_open_buf_finish_setup(yy_strlen);
		 } /* end method yy_inp_is */
		 public override void yy_inp_rewind()
		 {
		//  void yy_inp_rewind (void);
		  if (yy_prev_ptr != null)
		    {
		      yy_inp_ptr tmp_prev_inp;
				 
		      tmp_prev_inp = yy_prev_ptr;
		      yy_inp_close(true);
			tmp_prev_inp.yy_inp_rewind();
		      return;
		    } /* end if */
		  if ((yy_buf_state & yy_inp_buf_state_open_) != 0)
		    {
		      yy_this_buf_obj.yy_buf_init();
		      yy_inp_open_buf_finish_setup(yy_this_buf_obj.yy_buf_size());
		    } /* end if */
		  return;
		 } /* end method yy_inp_rewind */

		 public override  bool yy_loc_print_self(yy_err_ptr yy_this_err)
		 {
		//  bool yy_loc_print_self (yy_err_ptr yy_this_err);
		  bool That_all_folks;
		  char[] buf_echo = new char[20 + 1];
		  int x;
		  int y;
		  x = yy_this_buf_obj.yy_buf_tkn_end();
		  if (yy_this_buf_obj.yy_buf_start() != null && yy_this_buf_obj.yy_buf_start().Length < x)
		    x = yy_this_buf_obj.yy_buf_start().Length ;
		  if (yy_this_buf_obj.yy_buf_start() == null)
		    buf_echo[0] = '\0';
		  else if (x > 20)
		    {
		      x = x - 20;
		      for (y = 0; y < 20; y++)
			buf_echo[y] = yy_this_buf_obj.yy_buf_start()[x + y];
		    } /* end if */
		    else
		      {
			for (y = 0; y < x; y++)
			  buf_echo[y] = yy_this_buf_obj.yy_buf_start()[y];
			buf_echo[x] = '\0';
		      } /* end else */
		  buf_echo[20] = '\0';
		  That_all_folks = yy_this_err.yy_err_printf("at %s\n\n", buf_echo);
		  return That_all_folks;
		 } /* end method yy_loc_print_self */
		 #pragma warning restore 109

	} /* end class yy_inp_string_obj */

}
