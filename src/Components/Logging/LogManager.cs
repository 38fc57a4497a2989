using System;
using System.Linq;
using UnityEngine;

namespace NORLAFEN.Components.Logging
{
    /// <summary>
    /// Creates every <see cref="LogCategory"/> of the game, each of which stores itself into its field of
    /// <see cref="Log"/>, and writes their messages to Unity's log.
    /// </summary>
    public class LogManager : ILogPlatform
    {
        private static ILogPlatform _platform;

        public static ILogPlatform Platform => _platform ?? (_platform = new LogManager());

        public LogManager()
        {
            _platform = this;
            var categoryTypes = typeof(LogCategory).Assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(LogCategory)) && !t.IsAbstract)
                .OrderBy(t => t.FullName)
                .ToArray();
            for (int i = 0; i < categoryTypes.Length; i++)
            {
                Activator.CreateInstance(categoryTypes[i], i);
            }
        }

        private static string Format(LogCategory category, string format, object[] args)
        {
            string message = args == null || args.Length == 0 ? format : string.Format(format, args);
            return "[" + category.CategoryText + "] " + message;
        }

        public void LogFormat(LogCategory logCategory, int logLevel, UnityEngine.Object context, string format, params object[] args)
        {
            Debug.Log(Format(logCategory, format, args), context);
        }

        public void LogWarningFormat(LogCategory logCategory, int logLevel, UnityEngine.Object context, string format, params object[] args)
        {
            Debug.LogWarning(Format(logCategory, format, args), context);
        }

        public void LogErrorFormat(LogCategory logCategory, int logLevel, UnityEngine.Object context, string format, params object[] args)
        {
            Debug.LogError(Format(logCategory, format, args), context);
        }

        public void LogFormat(LogCategory logCategory, int logLevel, string format, params object[] args)
        {
            Debug.Log(Format(logCategory, format, args));
        }

        public void LogWarningFormat(LogCategory logCategory, int logLevel, string format, params object[] args)
        {
            Debug.LogWarning(Format(logCategory, format, args));
        }

        public void LogErrorFormat(LogCategory logCategory, int logLevel, string format, params object[] args)
        {
            Debug.LogError(Format(logCategory, format, args));
        }

        public void LogException(LogCategory logCategory, int logLevel, Exception exception)
        {
            Debug.LogException(exception);
        }

        public void LogLongString(LogCategory logCategory, int level, string data)
        {
            for (int i = 0; i < data.Length; i += 1000)
            {
                Debug.Log(Format(logCategory, data.Substring(i, Math.Min(1000, data.Length - i)), null));
            }
        }
    }
}
