// Replacement for the maker's platform (Valdano.DradaRio.AppFW.ServiceClientManager): a small working replacement holding only the members the add-in calls.
namespace Valdano.DradaRio.AppFW.ServiceClientManager
{
    using System;
    using System.Collections.Generic;
    using Valdano.DradaRio.Common.Infrastructure.Logging;

    public enum TeInputProcessorType
    {
        Product
    }

    public interface TiTechZoneServiceLauncher : IDisposable
    {
        void RegisterProcessor(TeInputProcessorType processorType);

        void StartInteractiveService(int parentPid, string mainWindow);

        void StartAutoWorkService(int parentPid, string automationService, string publicationPoolName, uint lowMemoryPercent);

        void StopServices();
    }

    /// <summary>Keeps the registered processors; starts no service process and says so in the log. (Written by h2b.)</summary>
    public class TcTechZoneServiceLauncher : TiTechZoneServiceLauncher
    {
        public List<TeInputProcessorType> Processors { get; } = new List<TeInputProcessorType>();

        public void RegisterProcessor(TeInputProcessorType processorType) => Processors.Add(processorType);

        public void StartInteractiveService(int parentPid, string mainWindow) =>
            Log($"interactive service not started (parent process {parentPid}, main window '{mainWindow}')");

        public void StartAutoWorkService(int parentPid, string automationService, string publicationPoolName, uint lowMemoryPercent) =>
            Log($"auto work service '{automationService}' not started (parent process {parentPid}, pool {publicationPoolName}, low memory {lowMemoryPercent}%)");

        public void StopServices() => Log("no services to stop");

        public void Dispose() => Processors.Clear();

        private static void Log(string text) =>
            TcLogger.LogMessage($"TcTechZoneServiceLauncher: {text}; no outside processes are started here", TeLoggingLevel.Info, TeLoggingCategory.SystemFw);
    }
}
