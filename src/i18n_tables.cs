/*
 * Holds three shared static string-to-integer dictionaries, each null until assigned.
 */
using System.Collections.Generic;

internal class Lookups {
    internal static Dictionary<string, int> First;
    internal static Dictionary<string, int> Second;
    internal static Dictionary<string, int> Third;
}
