using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyProduct("DeloProvider")]
[assembly: AssemblyVersion("3.12.8805.25521")]
[assembly: AssemblyFileVersion("3.12.8805.25521")]
[assembly: ComVisible(false)]
