using System.Reflection;

[assembly: AssemblyTitle("DaldaVex")]
[assembly: AssemblyVersion("1.0.0.0")]

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ClientApps.Tests")]
