                /*
                 * Picks a pair of input and output address prefixes once, from the mnemonic
                 * setting, and exposes them as read-only strings.
                 */
                using Siemens.Automation.DomainModel;

                namespace Siemens.Welrator.Safety.Compiler.Plus.CodeTemplates
                {
                    class SimpleAdressing : ISimpleAdressing
                    {
                        public SimpleAdressing(Mnemonic mnemonic)
                        {
                            // Only UseMnemonoc_IEC selects the first pair; any other mnemonic
                            // value falls through to the second pair.
                            if (mnemonic == Mnemonic.UseMnemonoc_IEC)
                            {
                                InputPrefix = "%E";
                                OutputPrefix = "%A";
                            }
                            else
                            {
                                InputPrefix = "%I";
                                OutputPrefix = "%Q";
                            }
                        }

                        public string OutputPrefix { get; }
                        public string InputPrefix { get; }
                    }
                }
