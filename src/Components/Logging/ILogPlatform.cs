/*
 * Declares log output by category and integer level. There are info, warning and error calls that
 * take a format string and params arguments, each with or without a Unity object as context, plus
 * calls for exceptions and for long strings.
 */
using System;
using UnityEngine;

namespace NORLAFEN.Components.Logging
{
    public interface ILogPlatform
    {
        void LogFormat(LogCategory logCategory, int logLevel, UnityEngine.Object context, string format, params object[] args);
        void LogWarningFormat(LogCategory logCategory, int logLevel, UnityEngine.Object context, string format, params object[] args);
        void LogErrorFormat(LogCategory logCategory, int logLevel, UnityEngine.Object context, string format, params object[] args);

        void LogFormat(LogCategory logCategory, int logLevel, string format, params object[] args);
        void LogWarningFormat(LogCategory logCategory, int logLevel, string format, params object[] args);
        void LogErrorFormat(LogCategory logCategory, int logLevel, string format, params object[] args);

        void LogException(LogCategory logCategory, int logLevel, Exception exception);
        void LogLongString(LogCategory logCategory, int level, string data);
    }

}
