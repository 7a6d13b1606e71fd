// Stand-in for UberLogger: a small working replacement. Channel logs go to the console through
// Debug and to every logger added with Logger.AddLogger, with the caller's stack.
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace UberLogger
{
    public interface ILogger
    {
        void Log(LogInfo logInfo);
    }

    public class LogStackFrame
    {
        private readonly string method, file;
        private readonly int line;

        internal LogStackFrame(StackFrame frame)
        {
            var m = frame.GetMethod();
            method = m.DeclaringType?.FullName + "." + m.Name;
            file = frame.GetFileName();
            line = frame.GetFileLineNumber();
        }

        public string GetFormattedMethodNameWithFileName() => file == null ? method : method + " (at " + file + ":" + line + ")";
    }

    public class LogInfo
    {
        public string Message;
        public List<LogStackFrame> Callstack;
    }

    public static class Logger
    {
        private static readonly List<ILogger> loggers = new List<ILogger>();

        public static void AddLogger(ILogger logger, bool populateWithExistingMessages = true)
        {
            lock (loggers)
            {
                // populateWithExistingMessages is ignored: a new logger never receives earlier
                // messages, which UberLogger replays to it when the flag is true.
                loggers.Add(logger);
            }
        }

        internal static void Log(string channel, string severity, string message, object[] args)
        {
            if (args != null && args.Length > 0)
            {
                message = string.Format(message, args);
            }
            var line = "[" + channel + "] " + message;
            if (severity == "Error")
            {
                UnityEngine.Debug.LogError(line);
            }
            else if (severity == "Warning")
            {
                UnityEngine.Debug.LogWarning(line);
            }
            else
            {
                UnityEngine.Debug.Log(line);
            }
            var info = new LogInfo
            {
                Message = line,
                Callstack = new StackTrace(true).GetFrames()
                    .Where(f => f.GetMethod()?.DeclaringType?.Namespace != "UberLogger")
                    .Select(f => new LogStackFrame(f)).ToList()
            };
            lock (loggers)
            {
                loggers.ForEach(l => l.Log(info));
            }
        }
    }

    public static class UberDebug
    {
        /// <summary>Formats only when args are given.</summary>
        public static void LogChannel(string channel, string message, params object[] par) => Logger.Log(channel, "Info", message, par);

        public static void LogWarningChannel(string channel, string message, params object[] par) => Logger.Log(channel, "Warning", message, par);

        public static void LogErrorChannel(string channel, string message, params object[] par) => Logger.Log(channel, "Error", message, par);
    }
}
