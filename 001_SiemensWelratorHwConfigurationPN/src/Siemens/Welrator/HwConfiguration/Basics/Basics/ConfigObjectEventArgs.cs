using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>A change of a configuration object: the object, the attribute that changed (if one did), and whether an undo made it.</summary>
    public class ConfigObjectEventArgs : EventArgs
    {
        public ConfigObjectEventArgs(IConfigObject configObject, string attribute, bool createdDuringUndo)
        {
            ConfigObject = configObject;
            Attribute = attribute;
            CreatedDuringUndo = createdDuringUndo;
        }

        public IConfigObject ConfigObject { get; }

        public string Attribute { get; }

        public bool CreatedDuringUndo { get; }
    }
}
