using System;
using UnityEngine;

namespace NORLAFEN.Components.Logging
{
    /// <summary>
    /// A named channel of the game's log. Each subclass stores itself into its field of <see cref="Log"/>; messages
    /// above the category's Level are dropped, the others go to the LogManager's platform with the category's name.
    /// </summary>
    public abstract class LogCategory : IWriteLog
    {
        protected LogCategory(int categoryId)
        {
            CategoryId = categoryId;
            CategoryText = GetType().Name;
        }

        public int CategoryId { get; private set; }
        public string CategoryText { get; set; }
        public int Level { get; set; } = LogLevel.Debug;

        public virtual string[] GetCallstackPrefixes()
        {
            return new string[0];
        }

        private static ILogPlatform Platform => LogManager.Platform;

        #region Log
        public void LogFormat(string format, params object[] args) => LogFormat(0, format, args);
        public void LogFormat(int level, string format) => LogFormat(level, format, new object[0]);
        public void LogFormat(int level, string format, object arg1) => LogFormat(level, format, new[] { arg1 });
        public void LogFormat(int level, string format, object arg1, object arg2) => LogFormat(level, format, new[] { arg1, arg2 });
        public void LogFormat(int level, string format, object arg1, object arg2, object arg3) => LogFormat(level, format, new[] { arg1, arg2, arg3 });
        public void LogFormat(int level, string format, params object[] args) { if (level <= Level) Platform.LogFormat(this, level, format, args); }
        public void LogFormat(UnityEngine.Object context, string format, params object[] args) => LogFormat(context, 0, format, args);
        public void LogFormat(UnityEngine.Object context, int level, string format) => LogFormat(context, level, format, new object[0]);
        public void LogFormat(UnityEngine.Object context, int level, string format, object arg1) => LogFormat(context, level, format, new[] { arg1 });
        public void LogFormat(UnityEngine.Object context, int level, string format, object arg1, object arg2) => LogFormat(context, level, format, new[] { arg1, arg2 });
        public void LogFormat(UnityEngine.Object context, int level, string format, object arg1, object arg2, object arg3) => LogFormat(context, level, format, new[] { arg1, arg2, arg3 });
        public void LogFormat(UnityEngine.Object context, int level, string format, params object[] args) { if (level <= Level) Platform.LogFormat(this, level, context, format, args); }
        public void LogFormat(LogTags tag, string format, params object[] args) => LogFormat(0, Tagged(tag, format), args);
        public void LogFormat(LogType type, string format, params object[] args)
        {
            switch (type)
            {
                case LogType.Log: LogFormat(format, args); break;
                case LogType.Warning: LogWarningFormat(format, args); break;
                default: LogErrorFormat(format, args); break;
            }
        }
        #endregion

        #region Warning
        public void LogWarningFormat(string format, params object[] args) => LogWarningFormat(0, format, args);
        public void LogWarningFormat(int level, string format) => LogWarningFormat(level, format, new object[0]);
        public void LogWarningFormat(int level, string format, object arg1) => LogWarningFormat(level, format, new[] { arg1 });
        public void LogWarningFormat(int level, string format, object arg1, object arg2) => LogWarningFormat(level, format, new[] { arg1, arg2 });
        public void LogWarningFormat(int level, string format, object arg1, object arg2, object arg3) => LogWarningFormat(level, format, new[] { arg1, arg2, arg3 });
        public void LogWarningFormat(int level, string format, params object[] args) { if (level <= Level) Platform.LogWarningFormat(this, level, format, args); }
        public void LogWarningFormat(UnityEngine.Object context, string format, params object[] args) => LogWarningFormat(context, 0, format, args);
        public void LogWarningFormat(UnityEngine.Object context, int level, string format) => LogWarningFormat(context, level, format, new object[0]);
        public void LogWarningFormat(UnityEngine.Object context, int level, string format, object arg1) => LogWarningFormat(context, level, format, new[] { arg1 });
        public void LogWarningFormat(UnityEngine.Object context, int level, string format, object arg1, object arg2) => LogWarningFormat(context, level, format, new[] { arg1, arg2 });
        public void LogWarningFormat(UnityEngine.Object context, int level, string format, object arg1, object arg2, object arg3) => LogWarningFormat(context, level, format, new[] { arg1, arg2, arg3 });
        public void LogWarningFormat(UnityEngine.Object context, int level, string format, params object[] args) { if (level <= Level) Platform.LogWarningFormat(this, level, context, format, args); }
        public void LogWarningFormat(LogTags tag, string format, params object[] args) => LogWarningFormat(0, Tagged(tag, format), args);
        #endregion

        #region Error
        public void LogErrorFormat(string format, params object[] args) => LogErrorFormat(0, format, args);
        public void LogErrorFormat(int level, string format) => LogErrorFormat(level, format, new object[0]);
        public void LogErrorFormat(int level, string format, object arg1) => LogErrorFormat(level, format, new[] { arg1 });
        public void LogErrorFormat(int level, string format, object arg1, object arg2) => LogErrorFormat(level, format, new[] { arg1, arg2 });
        public void LogErrorFormat(int level, string format, object arg1, object arg2, object arg3) => LogErrorFormat(level, format, new[] { arg1, arg2, arg3 });
        public void LogErrorFormat(int level, string format, params object[] args) => Platform.LogErrorFormat(this, level, format, args);
        public void LogErrorFormat(UnityEngine.Object context, string format, params object[] args) => LogErrorFormat(context, 0, format, args);
        public void LogErrorFormat(UnityEngine.Object context, int level, string format) => LogErrorFormat(context, level, format, new object[0]);
        public void LogErrorFormat(UnityEngine.Object context, int level, string format, object arg1) => LogErrorFormat(context, level, format, new[] { arg1 });
        public void LogErrorFormat(UnityEngine.Object context, int level, string format, object arg1, object arg2) => LogErrorFormat(context, level, format, new[] { arg1, arg2 });
        public void LogErrorFormat(UnityEngine.Object context, int level, string format, object arg1, object arg2, object arg3) => LogErrorFormat(context, level, format, new[] { arg1, arg2, arg3 });
        public void LogErrorFormat(UnityEngine.Object context, int level, string format, params object[] args) => Platform.LogErrorFormat(this, level, context, format, args);
        public void LogErrorFormat(LogTags tag, string format, params object[] args) => LogErrorFormat(0, Tagged(tag, format), args);
        #endregion

        public void LogException(Exception exception) => LogException(0, exception);
        public void LogException(int level, Exception exception) => Platform.LogException(this, level, exception);

        public void LogLongString(int level, string data)
        {
            if (level <= Level)
            {
                Platform.LogLongString(this, level, data);
            }
        }

        private static string Tagged(LogTags tag, string format)
        {
            return "[" + tag + "] " + format;
        }

        public override string ToString()
        {
            return CategoryText;
        }
    }
}
