// Stand-in for DataRecovery.exe, the main program that the launcher starts; it only says that it ran.
using System;

static class DataRecovery
{
    static void Main()
    {
        Console.WriteLine("DataRecovery.exe started");
    }
}
