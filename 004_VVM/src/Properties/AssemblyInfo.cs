using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("VVM")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("ClientApps.Tests")]
