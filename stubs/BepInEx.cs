// Stand-in for BepInEx: the plug-in attribute, the plug-in base class with its logger, a console
// log source, and a small Chainloader that creates each plug-in of an assembly and enables it, as
// BepInEx and Unity do. Only what the plug-in and the host here need.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }
    }

    public abstract class BaseUnityPlugin
    {
        public BepInPlugin Info { get; }
        protected BepInEx.Logging.ManualLogSource Logger { get; }

        protected BaseUnityPlugin()
        {
            Info = GetType().GetCustomAttribute<BepInPlugin>();
            Logger = new BepInEx.Logging.ManualLogSource(Info?.Name ?? GetType().Name);
        }
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        public static List<BaseUnityPlugin> LoadPlugins(string assemblyPath) => LoadPlugins(Assembly.LoadFrom(assemblyPath));

        /// <summary>Creates each BaseUnityPlugin type carrying BepInPlugin, then calls its Awake and OnEnable.</summary>
        public static List<BaseUnityPlugin> LoadPlugins(Assembly assembly)
        {
            var loaded = new List<BaseUnityPlugin>();
            foreach (Type type in assembly.GetTypes().Where(t => !t.IsAbstract && typeof(BaseUnityPlugin).IsAssignableFrom(t)))
            {
                var info = type.GetCustomAttribute<BepInPlugin>();
                if (info == null)
                    continue;
                Console.WriteLine($"[Info   :   BepInEx] Loading [{info.Name} {info.Version}]");
                var plugin = (BaseUnityPlugin)Activator.CreateInstance(type, true);
                // Only Awake and OnEnable run here; Unity would also call Start before the
                // plug-in's first frame and Update every frame, which this stub never does.
                foreach (string message in new[] { "Awake", "OnEnable" })
                    type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(plugin, null);
                loaded.Add(plugin);
            }
            return loaded;
        }
    }
}

namespace BepInEx.Logging
{
    /// <summary>
    /// Plain sequential values here, whereas BepInEx's LogLevel is a flags enum that also has None
    /// and All.
    /// </summary>
    public enum LogLevel { Fatal, Error, Warning, Message, Info, Debug }

    public class LogEventArgs : EventArgs
    {
        public object Data { get; }
        public LogLevel Level { get; }
        public ManualLogSource Source { get; }
        public LogEventArgs(object data, LogLevel level, ManualLogSource source) { Data = data; Level = level; Source = source; }
        public override string ToString() => $"[{Level,-7}:{Source.SourceName,10}] {Data}";
    }

    public class ManualLogSource
    {
        public string SourceName { get; }
        public event EventHandler<LogEventArgs> LogEvent;
        public ManualLogSource(string sourceName) { SourceName = sourceName; }

        public void Log(LogLevel level, object data)
        {
            var args = new LogEventArgs(data, level, this);
            // Prints straight to the console, where BepInEx routes entries through its registered
            // log listeners.
            Console.WriteLine(args);
            LogEvent?.Invoke(this, args);
        }

        public void LogInfo(object data) => Log(LogLevel.Info, data);
        public void LogWarning(object data) => Log(LogLevel.Warning, data);
        public void LogError(object data) => Log(LogLevel.Error, data);
    }
}
