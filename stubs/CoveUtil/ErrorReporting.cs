// Stand-in for the maker's CoveUtil library: records unhandled errors of the process as report
// files. The stand-in neither shows a report window nor uploads; the two switches are kept as set.
using System;
using System.IO;

namespace CoveUtil
{
    public static class ErrorReporting
    {
        private static string _applicationName;
        private static DirectoryInfo _directory;

        public static bool ShowErrorReportUi { get; set; }
        public static bool UploadErrorReports { get; set; }

        /// <summary>Unhandled exceptions of the process are written to a file in the directory.</summary>
        public static void Attach(string applicationName, DirectoryInfo directory)
        {
            bool first = _directory == null;
            _applicationName = applicationName;
            _directory = directory;
            if (first)
                AppDomain.CurrentDomain.UnhandledException += (sender, e) => Report(e.ExceptionObject as Exception);
        }

        /// <summary>Writes a report of the error; returns the file, or null when not attached.</summary>
        public static FileInfo Report(Exception ex)
        {
            if (_directory == null || ex == null)
                return null;
            Directory.CreateDirectory(_directory.FullName);
            var file = new FileInfo(Path.Combine(_directory.FullName, string.Format("ErrorReport_{0:yyyyMMdd_HHmmss}_{1:N}.txt", DateTime.UtcNow, Guid.NewGuid())));
            File.WriteAllText(file.FullName, string.Format("{0}\r\n{1:u}\r\n\r\n{2}", _applicationName, DateTime.UtcNow, ex));
            return file;
        }
    }
}
