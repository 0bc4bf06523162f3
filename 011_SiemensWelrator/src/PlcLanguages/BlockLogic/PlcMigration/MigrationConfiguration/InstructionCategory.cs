namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlcMigration.MigrationConfiguration {
    /// <summary>
    /// Values are explicit and have gaps, so persisted or compared numbers must not be renumbered.
    /// </summary>
    public enum InstructionCategory {
        Central = 0,
        Decentral = 1,
        V14 = 4,
        NotOnRH = 5,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        UseDecentralHardware = 6,
        UseDecentralPeripheral = 7,
    }
}
