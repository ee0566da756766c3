using System.Reflection;
using System.Runtime.CompilerServices;
using LR.App;

[assembly: AssemblyTitle("SortLines")]
[assembly: AssemblyVersion("2.0.0.0")]




[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCopyright("")]
[assembly: AssemblyCulture("")]
