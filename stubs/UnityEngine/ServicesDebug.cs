// Stand-in for UnityEngine.Debug, LogType and StackTraceUtility: logs print to the console and raise Application.logMessageReceived.
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace UnityEngine {
	public enum LogType { Error, Warning = 2, Log, Exception }

	public class UnityException : Exception {
		public UnityException(string message) : base(message) { }
	}

	public static class Debug {
		public static void Log(object message) { Write(LogType.Log, message == null ? "Null" : message.ToString(), null); }
		public static void LogWarning(object message) { Write(LogType.Warning, message == null ? "Null" : message.ToString(), null); }
		public static void LogError(object message) { Write(LogType.Error, message == null ? "Null" : message.ToString(), null); }
		internal static void LogException(Exception exception) {
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
		}
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }

		static void Write(LogType type, string condition, string stackTrace) {
			Console.WriteLine(type == LogType.Log ? condition : type + ": " + condition + (type == LogType.Exception && stackTrace != "" ? "\n" + stackTrace : ""));
			Application.RaiseLog(condition, stackTrace ?? StackTraceUtility.ExtractStackTrace(), type);
		}
	}

	public static class StackTraceUtility {
		// Unity's format, innermost first: "Class:Method (Arg) (at path/File.cs:LINE)\n". The stand-in's
		// own frames are left out, and the trace ends where the stand-in called into the scripts.
		public static string ExtractStackTrace() {
			var standIn = typeof(Debug).Assembly;
			var sb = new StringBuilder();
			bool inScripts = false;
			foreach (var f in new StackTrace(1, true).GetFrames() ?? new StackFrame[0]) {
				var m = f.GetMethod();
				if (m == null || m.DeclaringType == null) continue;
				if (m.DeclaringType.Assembly == standIn) { if (inScripts) break; continue; }
				if (m.DeclaringType.Namespace == "System.Reflection") continue;
				inScripts = true;
				var t = m.DeclaringType.IsGenericType ? m.DeclaringType.GetGenericTypeDefinition() : m.DeclaringType;
				sb.Append(t.FullName).Append(':').Append(m.Name)
					.Append(" (").Append(string.Join(",", m.GetParameters().Select(p => p.ParameterType.Name))).Append(')');
				if (f.GetFileName() != null) sb.Append(" (at ").Append(f.GetFileName().Replace('\\', '/')).Append(':').Append(f.GetFileLineNumber()).Append(')');
				sb.Append('\n');
			}
			return sb.ToString();
		}
	}
}

// Named only in a using of the game: a namespace reaches the game's assembly only with a type
// in it, so it holds an internal placeholder.
namespace UnityEngine.Assertions { class Placeholder { } }
