// Stand-in for the game with BepInEx, not the game itself: it loads the plug-ins beside it, calls
// their Awake, then runs frames through Update and OnGUI as Unity does. The folder it runs in
// stands for the game's folder. Arguments: frames, frame time in ms, screen width and height.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BepInEx;
using UnityEngine;

namespace Game
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            float Arg(int i, float fallback) => args.Length > i ? float.Parse(args[i]) : fallback;
            Screen.width = (int)Arg(2, 1920);
            Screen.height = (int)Arg(3, 1080);

            List<BaseUnityPlugin> plugins = new List<BaseUnityPlugin>();
            foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                plugins.AddRange(Load(Assembly.LoadFrom(dll)));
            }
            Run(plugins, (int)Arg(0, 100), Arg(1, 20) / 1000f);
        }

        // Creates each plug-in in the assembly and calls its Awake
        public static List<BaseUnityPlugin> Load(Assembly assembly)
        {
            List<BaseUnityPlugin> plugins = new List<BaseUnityPlugin>();
            foreach (Type type in assembly.GetTypes())
            {
                if (type.IsSubclassOf(typeof(BaseUnityPlugin)) && type.IsDefined(typeof(BepInPlugin), false))
                {
                    BaseUnityPlugin plugin = (BaseUnityPlugin)Activator.CreateInstance(type);
                    Call(plugin, "Awake");
                    plugins.Add(plugin);
                }
            }
            return plugins;
        }

        public static void Run(List<BaseUnityPlugin> plugins, int frames, float frameTime)
        {
            for (int i = 0; i < frames; i++)
            {
                Time.unscaledDeltaTime = frameTime;
                plugins.ForEach(plugin => Call(plugin, "Update"));
                plugins.ForEach(plugin => Call(plugin, "OnGUI"));
            }
        }

        // Unity finds these methods by name, public or not
        private static void Call(BaseUnityPlugin plugin, string name)
        {
            plugin.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(plugin, null);
        }
    }
}
