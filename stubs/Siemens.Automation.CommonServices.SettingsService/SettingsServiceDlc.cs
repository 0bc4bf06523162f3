// Stand-in for the host framework: the settings service DLC ("Siemens.Automation.CommonServices.SettingsService"). It keeps
// the settings of the session in memory, by path ("Node/Name"): a setting is there once it is created (from a template, whose
// definitions are not here: with no value) or a value is set; a node is there while a setting lies below it. A changed value is
// reported to the handlers added for its path. The application's mnemonic (General/Application/Mnemonic) is there from the
// start, with the value the STL parser takes as its default (Mnemonic.AWL, the German mnemonics), and so is the block editors'
// print scale (Welrator/Lang/Frame/FLG/PrintScalePercentage, in percent, 10 to 400): 100, the scale of 006's print zoom steps.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;

namespace Siemens.Automation.CommonServices.SettingsService
{
    [DlcServiceId("Siemens.Automation.CommonServices.SettingsService")]
    public sealed class SettingsServiceDlc : ISettingsService, IDlc
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            { "General/Application/Mnemonic", (int)Siemens.Automation.DomainModel.Mnemonic.AWL },
            { "Welrator/Lang/Frame/FLG/PrintScalePercentage", 100 },
        };
        readonly Dictionary<string, EventHandler<SettingChangedEventArgs>> m_Handlers = new Dictionary<string, EventHandler<SettingChangedEventArgs>>(StringComparer.OrdinalIgnoreCase);

        public bool SettingExists(string settingPath)
        {
            lock (m_Values)
            {
                return m_Values.ContainsKey(settingPath);
            }
        }

        public bool SettingNodeExists(string nodePath)
        {
            lock (m_Values)
            {
                return m_Values.Keys.Any(path => path.StartsWith(nodePath.TrimEnd('/') + "/", StringComparison.OrdinalIgnoreCase));
            }
        }

        public void CreateSetting(string settingPath, string templateName)
        {
            lock (m_Values)
            {
                if (!m_Values.ContainsKey(settingPath))
                {
                    m_Values[settingPath] = null;
                }
            }
        }

        /// <summary>The value of the setting as <typeparamref name="T"/> (the default of the type while it has none); a setting
        /// that is not there is refused.</summary>
        public T GetValue<T>(string settingPath)
        {
            object value;
            lock (m_Values)
            {
                if (!m_Values.TryGetValue(settingPath, out value))
                {
                    throw new SettingsServiceException();
                }
            }
            return value == null ? default(T) : new SettingState(value).GetValue<T>();
        }

        /// <summary>Sets the value, creating the setting where it is not there, and tells the handlers of the path.</summary>
        public void SetValue<T>(string settingPath, T value)
        {
            EventHandler<SettingChangedEventArgs> handler;
            lock (m_Values)
            {
                m_Values[settingPath] = value;
                m_Handlers.TryGetValue(settingPath, out handler);
            }
            handler?.Invoke(this, new SettingChangedEventArgs { NewState = new SettingState(value) });
        }

        public void AddSettingChangedEventHandler(string settingPath, EventHandler<SettingChangedEventArgs> handler)
        {
            lock (m_Values)
            {
                m_Handlers.TryGetValue(settingPath, out EventHandler<SettingChangedEventArgs> handlers);
                m_Handlers[settingPath] = handlers + handler;
            }
        }

        public void RemoveSettingChangedEventHandler(string settingPath, EventHandler<SettingChangedEventArgs> handler)
        {
            lock (m_Values)
            {
                if (m_Handlers.TryGetValue(settingPath, out EventHandler<SettingChangedEventArgs> handlers))
                {
                    m_Handlers[settingPath] = handlers - handler;
                }
            }
        }

        /// <summary>Gives the setting its default value back (none: the templates are not here) and tells the handlers of the path.</summary>
        public void ResetSettings(string settingPath)
        {
            EventHandler<SettingChangedEventArgs> handler;
            lock (m_Values)
            {
                if (!m_Values.ContainsKey(settingPath))
                {
                    return;
                }
                m_Values[settingPath] = null;
                m_Handlers.TryGetValue(settingPath, out handler);
            }
            handler?.Invoke(this, new SettingChangedEventArgs { NewState = new SettingState(null) });
        }

        /// <summary>The settings whose paths lie below the node.</summary>
        public ICollection<ISettingInfo> GetAvailableSettings(string nodePath)
        {
            string prefix = nodePath.TrimEnd('/') + "/";
            lock (m_Values)
            {
                return m_Values.Keys.Where(path => path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    .Select(path => (ISettingInfo)new SettingInfo(path)).ToList();
            }
        }

        /// <summary>The default of the type: the templates that give settings their defaults are not here.</summary>
        public T GetDefaultValue<T>(string settingPath) => default(T);

        /// <summary>No template is here.</summary>
        public bool TemplateExists(string templateName) => false;

        /// <summary>No template is here: refused.</summary>
        public ISettingTemplateInfo GetTemplateInfo(string templateName)
        {
            throw new SettingsServiceException();
        }

        /// <summary>Removes the setting of the path and every setting below it.</summary>
        public void DeleteSettings(string path)
        {
            string prefix = path.TrimEnd('/') + "/";
            lock (m_Values)
            {
                foreach (string key in m_Values.Keys.Where(key => string.Equals(key, path, StringComparison.OrdinalIgnoreCase) || key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).ToList())
                {
                    m_Values.Remove(key);
                }
            }
        }

        /// <summary>The node of the path; its children are the next parts of the paths of the settings below it.</summary>
        public ISettingNode GetAvailableSettingNodes(string nodePath)
        {
            string path = nodePath.TrimEnd('/');
            List<string> below;
            lock (m_Values)
            {
                below = m_Values.Keys.Where(key => key.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase)).Select(key => key.Substring(path.Length + 1)).ToList();
            }
            return new SettingNode(path.Substring(path.LastIndexOf('/') + 1), below);
        }

        private sealed class SettingNode : ISettingNode
        {
            private readonly List<string> m_RelativePaths;

            public SettingNode(string name, List<string> relativePaths)
            {
                Name = name;
                m_RelativePaths = relativePaths;
            }

            public string Name { get; }

            public IEnumerable<ISettingNode> ChildSettingNodes =>
                m_RelativePaths.Where(path => path.Contains("/"))
                    .GroupBy(path => path.Substring(0, path.IndexOf('/')), StringComparer.OrdinalIgnoreCase)
                    .Select(group => (ISettingNode)new SettingNode(group.Key, group.Select(path => path.Substring(group.Key.Length + 1)).ToList()))
                    .ToList();
        }

        private sealed class SettingInfo : ISettingInfo
        {
            public SettingInfo(string id)
            {
                Id = id;
            }

            public string Id { get; }

            public string Name => Id.Substring(Id.LastIndexOf('/') + 1);

            public SettingType Type => SettingType.String;
        }

        public IWorkingContext WorkingContext { get; private set; }

        public string ClassName => GetType().FullName;

        public PreDetachResults CanUnload => PreDetachResults.Allow;

        public bool Attach(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
            return workingContext != null;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        public void Detach()
        {
            WorkingContext = null;
        }

        /// <summary>A service of its own for the context, with no settings.</summary>
        public IDlc Clone(IWorkingContext workingContext)
        {
            var clone = new SettingsServiceDlc();
            clone.Attach(workingContext);
            return clone;
        }
    }
}
