// Stand-in for the executables of the Zennefen applications (RFEM.exe, RFEM64.exe, RSTAB64.exe,
// ...) and for EXCEL.EXE: copied under the executable's name, it prints its own file name and its
// arguments and exits 0. Its file version is set in AppStub.csproj.
using System;
using System.IO;
using System.Reflection;

static class AppStub
{
    static int Main(string[] args)
    {
        Console.WriteLine("{0} {1}", Path.GetFileName(Assembly.GetEntryAssembly().Location), string.Join(" ", args));
        return 0;
    }
}
