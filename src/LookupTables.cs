using System.Collections.Generic;

// The string-switch tables the code fills on first use (one per switch over strings).
internal static class LookupTables
{
    internal static Dictionary<string, int> LookupTable02;
    internal static Dictionary<string, int> LookupTable03;
    internal static Dictionary<string, int> LookupTable04;
    internal static Dictionary<string, int> LookupTable05;
    internal static Dictionary<string, int> LookupTable34;
    internal static Dictionary<string, int> PrimaryIndex;
}
