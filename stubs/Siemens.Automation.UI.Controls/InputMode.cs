// Stands in for the host framework's Siemens.Automation.UI.Controls.InputMode: which characters a text box takes.
namespace Siemens.Automation.UI.Controls
{
    public enum InputMode
    {
        AllValid,
        Numeric,
        NumberOnly,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        NumericOnly = 3,
        Text = 4,
        // Members the safety parts name (Normal, AllCharacters and Regular take every character, as AllValid; values after the highest):
        Normal = AllValid,
        AllCharacters = AllValid,
        IntegerInput = 5,
        Signed = 6,
        Regular = AllValid,
        Readonly = 7,
        StringInput = Text,
        // A name, as the safety UI's instance DB adapter (074) sets it: text.
        Name = Text,
    }
}
