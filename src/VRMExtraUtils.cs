/*
 * Fixed display labels for avatar usage permissions and license types. They are read by position,
 * so reordering an array changes which label a given index shows.
 */
using UnityEngine;

public static class VRMExtraUtils
{
    public static string[] AllowedUseLabel = new string[]
    {
        "Author Only",
        "Explicitly Licensed Person",
        "Everyone",
    };
    public static string[] LicenseTypeLabel = new string[]
    {
        "Redistribution Prohibited",
        "CC0",
        "CC-BY",
        "CC-BY-NC",
        "CC-BY-SA",
        "CC-BY-NC-SA",
        "CC-BY-ND",
        "CC-BY-NC-ND",
        "Other"
    };
    public static string[] UsageLabel = new string[]
    {
        "Forbidden",
        "Allowed",
    };
}
