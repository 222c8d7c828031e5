using System.Reflection;

[assembly: AssemblyVersion("1.2.0.1534")]
[assembly: AssemblyTitle("CloudDrive.Service")]
[assembly: AssemblyFileVersion("1.2.0.1534")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("CloudDrive.Tests")]
