/*
 * Saves and loads the game's data managers as a single binary file in the persistent data folder.
 * The static Save and Load go through a lazily created singleton, and each takes an instance lock
 * so the two never overlap. Saving first points the fields at the live manager singletons, then
 * serializes this object, whose GetObjectData writes each manager under a fixed key. Loading
 * deserializes a new SaveManager through a binder that restricts which types may appear, then
 * compares its serialization version with the current one and logs a mismatch. Failures in either
 * direction are caught and logged rather than thrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Synovik.Meta.Data;
using PG.Logger;
using PG.StandardExtensions;
using UnityEngine;

namespace Synovik.Meta.SaveSystem
{
    [Serializable]
    public class SaveManager : ISerializable
    {
        public static string BinarySavePath => Application.persistentDataPath + "/local.data";

        //Managers
        //Player
        private PlayerDataManager playerDataManager;
        //Statistics
        private StatisticsDataManager statisticsDataManager;
        //Tasks
        private TasksDataManager tasksDataManager;
        //Settings
        private SettingsManager settingsManager;
        //UI
        private UIDataManager uiDataManager;
        //Shop
        private ShopDataManager shopDataManager;

        //Instance
        private static SaveManager _instance;
        private static readonly object _lockObject = new object();
        /// <summary>
        /// The lock covers only the null check and the creation, so concurrent first calls still
        /// end up sharing one instance.
        /// </summary>
        private static SaveManager Instance
        {
            get
            {
                //Lock object unintialisation to avoid creation of multiple SaveManagers
                lock (_lockObject)
                {
                    //Create if needed
                    if (_instance == null) _instance = new SaveManager();
                }

                //Return instance
                return _instance;
            }
        }

        private string serializationVersion = "0.1";
        /// <summary>
        /// This is separate from the static lock: it serializes SaveToBinary and LoadFromBinary
        /// calls on the instance.
        /// </summary>
        private readonly object _lock = new object();

        //Constructor
        private SaveManager()
        {
        }

        //Public Static
        public static void Save() => Instance.SaveToBinary();
        public static void Load() => Instance.LoadFromBinary();

        private void SaveToBinary()
        {
            // Fields are refreshed from the manager singletons inside the lock, so the written
            // snapshot reflects the managers' current instances.
            lock (_lock)
            {
                //Set up actual managers
                UpdateReferences();

                try
                {
                    using var stream = File.OpenWrite(BinarySavePath);
                    var formatter = new BinaryFormatter();
                    formatter.Serialize(stream, this);
                    Log.Write("Save finished at " + BinarySavePath + " with size " + stream.Length);
                    stream.Close();
                }
                catch (Exception e)
                {
                    // Any I/O or serialization exception ends the save here; it is logged and not
                    // rethrown.
                    Log.Write("Save failed at " + BinarySavePath);
                    Log.Write(e);
                }
            }
        }

        private void LoadFromBinary()
        {
            lock (_lock)
            {
                try
                {
                    Stream stream;
                    // A missing file becomes an empty stream so it takes the same path as an empty
                    // file: length zero yields a null manager and the "not found" message.
                    if (!File.Exists(BinarySavePath)) stream = new MemoryStream();
                    else stream = File.OpenRead(BinarySavePath);

                    var formatter = new BinaryFormatter { Binder = new SaveBinder() };
                    SaveManager newManager;
                    // The as cast also turns a root object of another type into null instead of
                    // throwing.
                    using (stream) newManager = stream.Length > 0 ? formatter.Deserialize(stream) as SaveManager : null;

                    UpdateInstances(newManager);

                    Log.Write(newManager != null ? ("Load successful from " + BinarySavePath) : ("Load file not found at " + BinarySavePath));
                }
                catch (Exception e)
                {
                    // Type rejections from SaveBinder surface here as a SerializationException and
                    // are logged like any other load failure.
                    Log.Write("Load failed at " + BinarySavePath);
                    Log.Write(e);
                }
            }
        }

        //Lets only the game's own types and the framework collections and primitives they hold out of the save file
        private class SaveBinder : SerializationBinder
        {
            private static readonly Assembly gameAssembly = typeof(SaveManager).Assembly;

            public override Type BindToType(string assemblyName, string typeName)
            {
                // throwOnError is false, so an unresolvable name returns null and is then rejected
                // with a SerializationException.
                var type = Type.GetType(typeName + ", " + assemblyName, ResolveAssembly, null, false);
                if (type == null || !IsAllowed(type))
                    throw new SerializationException("Type not allowed in save: " + typeName + ", " + assemblyName);
                return type;
            }

            private static Assembly ResolveAssembly(AssemblyName name) =>
                name.Name == gameAssembly.GetName().Name ? gameAssembly : name.Name == "mscorlib" ? typeof(object).Assembly : null;

            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type; for example, int[] passes because int
                // is primitive.
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                // A generic type needs every type argument allowed, and its own definition must
                // still pass the check below. For example, Dictionary<int, BoosterEntry> passes
                // when BoosterEntry is in the game assembly.
                if (type.IsGenericType && !type.GetGenericArguments().All(IsAllowed))
                    return false;
                return type.Assembly == gameAssembly || type.IsPrimitive || type == typeof(string) ||
                       type.Namespace == "System.Collections.Generic";
            }
        }

        private void UpdateInstances(SaveManager localSaveManager)
        {
            if (localSaveManager != null)
            {
                UpdateLocals(localSaveManager);
            }

        }

        private void UpdateLocals(SaveManager saveManager)
        {
            // A mismatch is only logged; loading continues regardless of the versions.
            if (saveManager.serializationVersion != serializationVersion)
            {
                Log.Write("Serialization versions doesn't correspond" +
                          "\nExpected: " + serializationVersion +
                          "\nLoaded " + saveManager.serializationVersion);
            }
        }
        private void UpdateReferences()
        {
            playerDataManager = ManagerSingleton<PlayerDataManager>.Instance;
            tasksDataManager = ManagerSingleton<TasksDataManager>.Instance;
            settingsManager = ManagerSingleton<SettingsManager>.Instance;
            statisticsDataManager = ManagerSingleton<StatisticsDataManager>.Instance;
            uiDataManager = ManagerSingleton<UIDataManager>.Instance;
            shopDataManager = ManagerSingleton<ShopDataManager>.Instance;
        }

        //Serialization
        private SaveManager(SerializationInfo info, StreamingContext context)
        {
            // Each key must match the one GetObjectData writes; a freshly constructed manager is
            // passed alongside each key, with TasksDataManager built with false.
            playerDataManager = info.GetValue("PlayerData", new PlayerDataManager());
            statisticsDataManager = info.GetValue("StatisticsData", new StatisticsDataManager());
            tasksDataManager = info.GetValue("TasksData", new TasksDataManager(false));
            settingsManager = info.GetValue("SettingsData", new SettingsManager());
            uiDataManager = info.GetValue("UIData", new UIDataManager());
            shopDataManager = info.GetValue("ShopData", new ShopDataManager());
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("PlayerData", playerDataManager);
            info.AddValue("StatisticsData", statisticsDataManager);
            info.AddValue("TasksData", tasksDataManager);
            info.AddValue("SettingsData", settingsManager);
            info.AddValue("UIData", uiDataManager);
            info.AddValue("ShopData", shopDataManager);
        }
    }
}
