/*
 * Static facade that forwards debug, warning and error messages to UberDebug's channel logging,
 * tagging each with a Developer's Tag, or with Developer.Default.Tag when no Developer is given.
 * Format strings and args pass through unchanged, object overloads log data.ToString(), and
 * exception overloads fold the exception's message and stack trace into one error line. SetLogFile
 * adds a file sink to UberLogger's Logger.
 */
using System;
using UberLogger;

namespace Kit.XDebug
{
	
	public class XLogger
	{
		
		/// <summary>
		/// The placeholders take the caller's message, the exception message and its stack trace,
		/// in that order.
		/// </summary>
		private static string FormatEx = "{0} Ex:{1} stack:{2}";

		public XLogger()
		{
		}

		public static void SetLogFile(string name)
		{
			// The current local date is appended in year_month_day form, so runs on different days
			// write to different file names.
			var fileName = name + DateTime.Now.ToString("yyyy_MM_dd") + ".txt";
			Logger.AddLogger(new LoggerFile(fileName, true), false);
		}


		public static void Debug(string format,params object[] args)
		{
			UberDebug.LogChannel(Developer.Default.Tag,format,args);
		}
		/// <summary>
		/// The data argument must not be null, because ToString is called on it directly.
		/// </summary>
		public static void Debug(object data)
		{
			UberDebug.LogChannel(Developer.Default.Tag,data.ToString());
		}
		
		public static void Debug(Developer developer,string message,params object[] args)
		{
			UberDebug.LogChannel(developer.Tag,message,args);
		}
		public static void Error(object data)
		{
			UberDebug.LogErrorChannel(Developer.Default.Tag,data.ToString());
		}
		public static void Error(string message)
		{
			UberDebug.LogErrorChannel(Developer.Default.Tag,message);
		}
		
		public static void Error(Developer developer,string message)
		{
			UberDebug.LogErrorChannel(developer.Tag,message);
		}
		
		public static void Error(Developer developer,string message,params object[] args)
		{
			UberDebug.LogErrorChannel(developer.Tag,message,args);
		}



		public static void Error(string message,params object[] args)
		{
			UberDebug.LogErrorChannel(Developer.Default.Tag,message,args);
		}

		
		public static void Warning(string message,params object[] args)
		{
			UberDebug.LogWarningChannel(Developer.Default.Tag,message,args);
		}

		public static void Warning(Developer developer,string message,params object[] args)
		{
			UberDebug.LogWarningChannel(developer.Tag,message,args);
		}
		public static void Warning(string message)
		{
			UberDebug.LogWarningChannel(Developer.Default.Tag,message);
		}
		public static void Warning(object data)
		{
			UberDebug.LogWarningChannel(Developer.Default.Tag,data.ToString());
		}
		public static void Warning(Developer developer, string message)
		{
			UberDebug.LogWarningChannel(developer.Tag, message);
		}
		
		public static void Error(string message, Exception ex)
		{
			var msg = message;
			// When the exception is null, only the plain message is logged.
			if (ex != null)
			{
				msg = string.Format(FormatEx, message, ex.Message, ex.StackTrace);
			}
			UberDebug.LogErrorChannel(Developer.Default.Tag,msg);
		}
		
		public static void Error(Developer developer,string message, Exception ex)
		{
			var msg = message;
			if (ex != null)
			{
				msg = string.Format(FormatEx, message, ex.Message, ex.StackTrace);
			}
			UberDebug.LogErrorChannel(developer.Tag,msg);
		}
		
	}
}
