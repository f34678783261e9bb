/*
 * Routes the PsoLogger and SenderLogger NLog loggers into a temporary file with a "logger|message"
 * layout and checks that both write there. TraceLogger has no rule and must stay out, and PushInfo
 * must also add its message to the caller's report list.
 */
using System.Collections.Generic;
using System.IO;
using MELVILIA.AIS.Logger;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

namespace BackEnd.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void Loggers_WriteThroughNLogToTheConfiguredFile()
        {
            var path = Path.Combine(Path.GetTempPath(), "backend-logger-test.log");
            // Removes output of earlier runs so the contains checks see only this run.
            File.Delete(path);
            var config = new LoggingConfiguration();
            var file = new FileTarget("file") { FileName = path, Layout = "${logger}|${message}" };
            config.AddRule(LogLevel.Trace, LogLevel.Fatal, file, "PsoLogger");
            config.AddRule(LogLevel.Trace, LogLevel.Fatal, file, "SenderLogger");
            LogManager.Configuration = config;

            var report = new List<string>();
            PsoLogger.PushInfo("Сведения ПСО", ref report);
            SenderLogger.Write("Пакет отправлен");
            TraceLogger.Write("Не попадает в файл");
            // Flush before reading the file, then drop the configuration so later tests do not
            // write into it.
            LogManager.Flush();
            LogManager.Configuration = null;

            var text = File.ReadAllText(path);
            Assert.Contains("PsoLogger|Сведения ПСО", text);
            Assert.Contains("SenderLogger|", text);
            Assert.DoesNotContain("Не попадает в файл", text);
            Assert.Equal(new[] { "Сведения ПСО" }, report);
        }
    }
}
