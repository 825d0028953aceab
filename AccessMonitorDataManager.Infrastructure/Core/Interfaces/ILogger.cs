/*
 * Declares logging at Debug, Info, Warn, Error and Fatal levels; Error and Fatal also accept an
 * exception instead of text.
 */
using System;

namespace AccessMonitorDataManager.Infrastructure.Core.Interfaces
{
    /// <summary>
    /// Интерфейс логера
    /// </summary>
    public interface ILogger
    {
        void Info(string message);

        void Warn(string message);

        void Debug(string message);

        void Error(string message);

        void Error(Exception x);

        void Fatal(string message);

        void Fatal(Exception x);
    }
}
