namespace yy_lol {
    [System.CodeDom.Compiler.GeneratedCode("Yacc++", "2.5.18.0")]
    public class istrstream : istream {
        public istrstream(string yy_string, int yy_len) { }
    }
}
