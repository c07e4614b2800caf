using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle(".Net Protocol Builder")]
[assembly: AssemblyProduct(".Net Protocol Builder")]
[assembly: AssemblyCopyright("© 2010 Protocol Builder")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.4.22262.0")]
[assembly: AssemblyFileVersion("1.4.22262.0")]

// The tests reach the internal designer and generator classes.
[assembly: InternalsVisibleTo("Protocol_Builder.Tests")]
