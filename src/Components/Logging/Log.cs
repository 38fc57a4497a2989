/*
 * Gathers one public static field per subsystem's log category, plus a Default and a Meta entry,
 * under one static Log class so callers write Log.Audio and similar. Nothing here assigns these
 * fields, so they stay null until other code sets them. The static constructor requests the
 * LogManager singleton before any field is first read.
 */
using AssetBundles;
using NORLAFEN.Components.AnimationEvents;
using System.Runtime.CompilerServices;
using NORLAFEN.Components.AssetBundleSystem;
using NORLAFEN.Components.Audio;
using NORLAFEN.Components.Bootstraps;
using NORLAFEN.Components.ComponentsManager;
using NORLAFEN.Components.EditorExtensions;
using NORLAFEN.Components.Events;
using NORLAFEN.Components.Json;
using NORLAFEN.Components.Logging.Examples;
using NORLAFEN.Components.Pooling;
using NORLAFEN.Components.Settings;
using NORLAFEN.Components.Singletons;
using NORLAFEN.Components.StateMachines;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.VisualStateMachine;
using NORLAFEN.Gamespark;
using NORLAFEN.Components.UI;
using NORLAFEN.Venus;

namespace NORLAFEN.Components.Logging
{
    public static class Log
    {
        /// <summary>
        /// Each field has its own category type, so each subsystem logs through its own object.
        /// </summary>
        public static AssetBundlesLogCategory		   AssetBundles;
        public static AnimationEventsLogCategory	   AnimationEvents;
        public static AssetBundleSystemLogCategory	   AssetBundleSystem;
        public static AudioLogCategory				   Audio;
        public static BootstrapLogCategory			   Bootstrap;
        public static ComponentsManagerLogCategory	   ComponentsManager;
        public static EditorExtensionsLogCategory	   EditorExtensions;
        public static EventsLogCategory				   Events;
        public static JsonLogCategory				   Json;
        public static ExampleFooLogCategory			   ExampleFoo;
        public static LogDefault					   Default;
        public static LogSystemLogCategory			   LogSystem;
        public static PoolManagerLogCategory		   PoolManager;
        public static SettingsLogCategory			   Settings;
        public static SingletonsLogCategory			   Singletons;
        public static StateMachineLogCategory		   StateMachine;
        public static UILogCategory					   UI;
        public static UtilitiesCategory				   Utilities;
        public static VisualStateMachineLogCategory	   VisualStateMachine;
        public static GamesparkLogCategory			   GameSpark;
        
        public static MetaLogCategory                  Meta;

        /// <summary>
        /// C# runs this explicit static constructor once, just before the first access to any Log
        /// field.
        /// </summary>
        static Log()
        {
            // The returned instance is discarded; the call matters only for what obtaining the
            // LogManager sets up.
            Singleton<LogManager>.GetInstance();
        }
    }
}
