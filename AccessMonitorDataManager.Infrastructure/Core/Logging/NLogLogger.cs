using System;
using AccessMonitorDataManager.Infrastructure.Core.Interfaces;

namespace AccessMonitorDataManager.Infrastructure.Core.Logging
{
    /// <summary>
    /// Реализация логера с использованием nlog
    /// </summary>
    public class NLogLogger : ILogger
    {
        /// <summary>
        /// GetCurrentClassLogger names the logger after the class making the call, which is this
        /// one, so every instance logs under one name.
        /// </summary>
        private readonly NLog.Logger logger;


        /// <summary>
        /// Создает лог с именем вызывающего класса
        /// </summary>
        public NLogLogger()
        {
            logger = NLog.LogManager.GetCurrentClassLogger();
        }

        /// <summary>
        /// Записывает сообщение в лог уровня Info
        /// </summary>
        /// <param name="message">Текст сообщения</param>
        public void Info(string message)
        {
            logger.Info(message);
        }

        public void Warn(string message)
        {
            logger.Warn(message);
        }

        public void Debug(string message)
        {
            logger.Debug(message);
        }

        /// <summary>
        /// Записывает сообщение в лог уровня Error
        /// </summary>
        /// <param name="message">Текст сообщения</param>
        public void Error(string message)
        {
            logger.Error(message);
        }

        /// <summary>
        /// Записывает исключение в лог уровня Error
        /// </summary>
        /// <param name="x">Исключение</param>
        public void Error(Exception x)
        {
            // The exception is turned into text by LogUtility and then logged through
            // Error(string), so NLog receives only a message.
            Error(LogUtility.BuildExceptionMessage(x));
        }

        /// <summary>
        /// Записывает сообщение в лог уровня Fatal
        /// </summary>
        /// <param name="message">Текст сообщения</param>
        public void Fatal(string message)
        {
            logger.Fatal(message);
        }

        /// <summary>
        /// Записывает исключение в лог уровня Fatal
        /// </summary>
        /// <param name="x">Исключение</param>
        public void Fatal(Exception x)
        {
            Fatal(LogUtility.BuildExceptionMessage(x));
        }
    }
}
