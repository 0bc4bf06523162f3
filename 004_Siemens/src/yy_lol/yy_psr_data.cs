namespace yy_lol {
    using System.CodeDom.Compiler;

    // Structure yy_psr_dynamic_struct
    [GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
    public struct yy_psr_dynamic_struct {
        public bool yy_this_psr_is_done;

        public bool yy_this_psr_aborts_on_error;

        public bool yy_psr_stack_dl_ign;

        public int yy_this_psr_err_value;

        public int yy_this_psr_state;

        public int yy_this_psr_class;

        public int yy_this_psr_start_sym;

        public int yy_this_psr_cur_start_state;

        public int[] yy_this_psr_cmd;

        public int yy_psr_this_cmd;

        public int yy_this_psr_bktrk_mode;
    } // struct yy_psr_dynamic_struct
} // namespace yy_lol

namespace yy_lol {

    using System.CodeDom.Compiler;

    // Interface yy_psr_ptr
    [GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
    public interface yy_psr_ptr: yy_ref_factory_ptr, yy_ref_access_ptr, yy_ref_memento_ptr, yy_ref_dl_ptr {
        void yy_finish_ctor();
        int yy_psr();
        void yy_psr_abort();
        bool yy_psr_aborts_on_error();
        void yy_psr_acpt();
        void yy_psr_ast_cleanup();
        void yy_psr_ast_final_cleanup();
        int yy_psr_bktrk_mode();
        void yy_psr_bktrk_pop();
        void yy_psr_bktrk_push();
        bool yy_psr_bktrk_queue_empty();
        int yy_psr_bktrk_queue_entries();
        yy_ref_obj yy_psr_bktrk_queue_entry();
        yy_ref_obj yy_psr_bktrk_queue_entry(int yy_ix);
        int yy_psr_bktrk_queue_int(int yy_ix);
        void yy_psr_bktrk_queue_push(yy_ref_obj yy_new_bktrk_entry);
        int yy_psr_bktrk_queue_read_ix();
        void yy_psr_bktrk_queue_redo(int yy_redo_count);
        void yy_psr_bktrk_queue_remove(int yy_remove_count);
        void yy_psr_bktrk_queue_reset_to(int yy_new_read_ix);
        void yy_psr_bktrk_queue_rewind();
        int yy_psr_bktrk_queue_type(int yy_ix);
        bool yy_psr_bktrk_read();
        bool yy_psr_bktrk_read_after_ign();
        void yy_psr_bktrk_redo();
        bool yy_psr_bktrk_stack_empty();
        int yy_psr_bktrk_stack_entries();
        void yy_psr_bktrk_stack_grow();
        void yy_psr_bktrk_stack_pop(int yy_pop_count);
        void yy_psr_bktrk_stack_push(int yy_new_psr_bktrk_start);
        void yy_psr_bktrk_stack_rewind();
        int yy_psr_bktrk_start();
        int yy_psr_bktrk_start(int yy_ix);
        void yy_psr_chg_prim(int yy_new_state);
        void yy_psr_chg(int yy_ix);
        int yy_psr_class();
        int[] yy_psr_cmd();
        yy_err_ptr yy_psr_cur_err();
        yy_inp_ptr yy_psr_cur_inp();
        yy_lex_ptr yy_psr_cur_lex();
        int yy_psr_cur_start_state();
        void yy_psr_display_expected();
        void yy_psr_display_syntax_assists();
        bool yy_psr_dl_ign();
        bool yy_psr_dl_ign(bool yy_new_psr_stack_dl_ign);
        void yy_psr_dmp(yy_err_ptr yy_this_err_obj, string yy_dmp_title);
        void yy_psr_dmp(string yy_dmp_title);
        void yy_psr_dmp();
        void yy_psr_do_rdc(int yy_ix);
        void yy_psr_engine();
        void yy_psr_epops_prim(int yy_num);
        bool yy_psr_err();
        bool yy_psr_err_abort();
        bool yy_psr_err_prim();
        bool yy_psr_err_report();
        void yy_psr_err_sync(int yy_type, bool yy_overwrite);
        void yy_psr_err_sync(int yy_type);
        void yy_psr_err_sync();
        int yy_psr_error();
        int yy_psr_error(int yy_new_psr_err_value);
        int yy_psr_error_clear();
        int yy_psr_error_set(int yy_new_psr_err_value);
        int yy_psr_error_set();
        int yy_psr_get_opnd(int yy_ix);
        void yy_psr_ins(yy_ref_obj yy_psr_tkn_ref_val);
        bool yy_psr_is_done();
        int yy_psr_last();
        int yy_psr_left_entries();
        yy_ref_obj yy_psr_left_entry(int yy_ix);
        void yy_psr_ign();
        bool yy_psr_ign_leave_empty();
        int[] yy_psr_last_start();
        int yy_psr_left_int(int yy_ix);
        void yy_psr_left_pop(int yy_pop_count);
        void yy_psr_left_pop();
        void yy_psr_left_pop_to(int yy_new_psr_left_top);
        void yy_psr_left_remove(int yy_ix, int yy_remove_count);
        void yy_psr_left_remove(int yy_ix);
        int yy_psr_left_type(int yy_ix);
        int yy_psr_max_class();
        int yy_psr_max_type();
        int yy_psr_min_type();
        int yy_psr_num_states();
        void yy_psr_next_cmd(int yy_ix);
        string[] yy_psr_opc_tbl();
        void yy_psr_pause();
        void yy_psr_pop(int yy_ix);
        void yy_psr_push();
        void yy_psr_quit();
        int yy_psr_rdc();
        int yy_psr_rdc(int yy_new_type);
        void yy_psr_rdc_prim(int yy_new_type);
        int yy_psr_rdc_stack_entries();
        void yy_psr_rdc_stack_push(int yy_new_psr_rdc_state, int yy_new_psr_rdc_start, yy_ref_obj yy_new_psr_rdc_rslt);
        void yy_psr_rdc_stack_push_if_empty(int yy_new_psr_rdc_state, int yy_new_psr_rdc_start, yy_ref_obj yy_new_psr_rdc_rslt);
        void yy_psr_rdc_stack_pop(int yy_pop_count);
        void yy_psr_rdc_stack_rewind();
        int yy_psr_rdc_start();
        int yy_psr_rdc_start(int yy_ix);
        int yy_psr_rdc_state();
        int yy_psr_rdc_state(int yy_ix);
        int yy_psr_set_rdc_state(int yy_new_psr_rdc_state);
        yy_ref_obj yy_psr_ref(int yy_ix);
        yy_ref_factory_ptr yy_psr_ref_factory(yy_ref_factory_ptr yy_new_ref_factory);
        yy_ref_factory_obj yy_psr_ref_factory();
        void yy_psr_resume();
        void yy_psr_rewind();
        yy_ref_obj yy_psr_rslt();
        yy_ref_obj yy_psr_rslt(int yy_ix);
        int yy_psr_rslt_int(int yy_ix);
        object yy_psr_rslt_ptr(int yy_ix);
        int yy_psr_rslt_type(int yy_ix);
        void yy_psr_rt_create();
        void yy_psr_rt_create_if_empty();
        void yy_psr_rt_create_rt_empty();
        bool yy_psr_rt_empty();
        int yy_psr_rt_entries();
        int yy_psr_rt_int();
        int yy_psr_rt_int(int yy_ix);
        void yy_psr_rt_pop(int yy_pop_count);
        void yy_psr_rt_rewind();
        yy_ref_obj yy_psr_rt_top();
        int yy_psr_rt_type();
        int yy_psr_rt_type(int yy_ix);
        int yy_psr_rt_type(int yy_ix, int yy_new_psr_rt_type);
        void yy_psr_shf();
        string[] yy_psr_spelling_tbl();
        int yy_psr_stack_layout();
        void yy_psr_stack_rewind();
        void yy_psr_start(int yy_psr_new_class, int yy_psr_new_start);
        yy_psr_start_state_tbl[] yy_psr_start_state();
        int yy_psr_start_sym();
        int yy_psr_state();
        int[] yy_psr_syna();
        int yy_psr_this_cmd();
        int yy_psr_tkn_max_type();
        int yy_psr_type(int yy_ix);
        bool yy_psr_valid_obj();
        bool yy_psr_valid_type(int yy_type);

        // virtual methods.
        object yy_restore_data(object yy_data_ptr);
        object yy_save_data(object yy_data_ptr);
        int yy_sizeof_data();
        bool yy_err_report(int yy_err_num, params object[] yy_err_args);
        bool yy_err_printf(string yy_err_fmt, params object[] yy_err_args);
        int yy_err_puts(string yy_text);
        int yy_err_syntax_assist(int yy_syna_num);
        void yy_err_atomic_start();
        void yy_err_atomic_end();
    } // interface yy_psr_ptr
} // namespace yy_lol

namespace yy_lol {

    using System.CodeDom.Compiler;

    // Struct yy_psr_rdc_entry_obj.
    [GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
    public struct yy_psr_rdc_entry_obj {
        public int yy_psr_rdc_state;
        public int yy_psr_rdc_start;
    } // struct yy_psr_rdc_entry_obj
} // namespace yy_lol
