/*
 * Writes each UberLogger entry as a line in a file under Application.persistentDataPath. When
 * enabled, one line per call stack frame and a blank separator follow it.
 */
using System.IO;
using UberLogger;
using UnityEngine;

namespace Kit.XDebug
{
    //文件形式显示Log
    public class LoggerFile : UberLogger.ILogger
    {
        private StreamWriter LogFileWriter;
        private bool IncludeCallStacks;

        public LoggerFile(string filename, bool includeCallStacks = true)
        {
            IncludeCallStacks = includeCallStacks;

            var path = Path.Combine(Application.persistentDataPath, filename);
            Debug.Log("Initialising file logging to " + path);

            // The file opens in append mode, so earlier runs' logs are kept; AutoFlush writes
            // every line through at once.
            LogFileWriter = new StreamWriter(path, true);
            LogFileWriter.AutoFlush = true;
        }

        public void Log(LogInfo logInfo)
        {
            // The lock keeps one entry's message and frames together when several threads log at
            // once.
            lock (this)
            {
                LogFileWriter.WriteLine(logInfo.Message);
                if (IncludeCallStacks && logInfo.Callstack.Count > 0)
                {
                    foreach (var frame in logInfo.Callstack)
                    {
                        LogFileWriter.WriteLine(frame.GetFormattedMethodNameWithFileName());
                    }
                    LogFileWriter.WriteLine();
                }
            }
        }
    }
}
