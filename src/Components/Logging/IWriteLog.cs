/*
 * Declares a leveled logging contract with info, warning and error calls that build messages from
 * format strings. Each call takes an int level ahead of the format. Every kind comes with zero to
 * three object arguments or a params array, and the whole set repeats with a leading
 * UnityEngine.Object context. LogLongString and LogException cover finished text and exceptions.
 */
using System;
using UnityEngine;

namespace NORLAFEN.Components.Logging
{
	public interface IWriteLog
	{
		/// <summary>
		/// Read-only here; the contract sets no rule linking it to the level arguments of the
		/// calls, so any comparison is up to the implementer.
		/// </summary>
		int Level { get; }
		void LogFormat( int level, string format );
		/// <summary>
		/// The one-, two- and three-argument overloads let callers skip the array that C# builds
		/// for every params call.
		/// </summary>
		void LogFormat( int level, String format, object arg1 );
		void LogFormat( int level, String format, object arg1, object arg2 );
		void LogFormat( int level, String format, object arg1, object arg2, object arg3 );
		void LogFormat( int level, String format, params object [ ] args );
		/// <summary>
		/// Takes a finished string with no format arguments.
		/// </summary>
		void LogLongString( int level, string data );
		void LogWarningFormat( int level, string format );
		void LogWarningFormat( int level, String format, object arg1 );
		void LogWarningFormat( int level, String format, object arg1, object arg2 );
		void LogWarningFormat( int level, String format, object arg1, object arg2, object arg3 );
		void LogWarningFormat( int level, String format, params object [ ] args );
		void LogErrorFormat( int level, string format );
		void LogErrorFormat( int level, String format, object arg1 );
		void LogErrorFormat( int level, String format, object arg1, object arg2 );
		void LogErrorFormat( int level, String format, object arg1, object arg2, object arg3 );
		void LogErrorFormat( int level, String format, params object [ ] args );
		/// <summary>
		/// The only member without a level; the next overload adds one.
		/// </summary>
		void LogException( Exception exception );
		void LogException( int level, Exception exception );
		/// <summary>
		/// From here each format call repeats with a UnityEngine.Object context ahead of the level.
		/// </summary>
		void LogFormat( UnityEngine.Object context, int level, string format );
		void LogFormat( UnityEngine.Object context, int level, String format, object arg1 );
		void LogFormat( UnityEngine.Object context, int level, String format, object arg1, object arg2 );
		void LogFormat( UnityEngine.Object context, int level, String format, object arg1, object arg2, object arg3 );
		void LogFormat( UnityEngine.Object context, int level, String format, params object [ ] args );
		void LogWarningFormat( UnityEngine.Object context, int level, string format );
		void LogWarningFormat( UnityEngine.Object context, int level, String format, object arg1 );
		void LogWarningFormat( UnityEngine.Object context, int level, String format, object arg1, object arg2 );
		void LogWarningFormat( UnityEngine.Object context, int level, String format, object arg1, object arg2, object arg3 );
		void LogWarningFormat( UnityEngine.Object context, int level, String format, params object [ ] args );
		void LogErrorFormat( UnityEngine.Object context, int level, string format );
		void LogErrorFormat( UnityEngine.Object context, int level, String format, object arg1 );
		void LogErrorFormat( UnityEngine.Object context, int level, String format, object arg1, object arg2 );
		void LogErrorFormat( UnityEngine.Object context, int level, String format, object arg1, object arg2, object arg3 );
		void LogErrorFormat( UnityEngine.Object context, int level, String format, params object [ ] args );
	}
}
