// Stand-in for MyLog, the suite's own logging library, which no registry serves. It keeps only
// what CommonTools calls, Log.Error and Log.Info, and hands each line on to log4net.
using System;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace MyLog.Log4
{
    public static class Log
    {
        private static readonly ILog logger = Configure();

        /// <summary>
        /// Configured once, on first use: every line goes to log\MyLog.log beside the program.
        /// </summary>
        private static ILog Configure()
        {
            PatternLayout layout = new PatternLayout("%date %-5level %message%newline");
            layout.ActivateOptions();
            FileAppender appender = new FileAppender
            {
                File = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log", "MyLog.log"),
                AppendToFile = true,
                Layout = layout
            };
            appender.ActivateOptions();
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(Log).Assembly), appender);
            return LogManager.GetLogger(typeof(Log));
        }

        public static void Error(params string[] messages)
        {
            logger.Error(string.Join(" ", messages));
        }

        public static void Info(params string[] messages)
        {
            logger.Info(string.Join(" ", messages));
        }
    }
}
