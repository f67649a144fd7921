/*
 * Holds compile-time constants for the product's identity, such as display names, contact and site
 * strings, executable and installer file names and a default language, which other code reads
 * directly instead of repeating the literals.
 */
using System;
namespace LiveDraw {
    // Single source of truth for product identity.
    internal static class Brand {
        internal const string Company     = "dormeria";
        internal const string Email       = "support@drawtool.example";
        internal const string Site        = "www.drawtool.example";      // display domain (no scheme/slash)
        internal const string SiteUrl     = "http://www.drawtool.example"; // clickable link
        internal const bool   Intl        = false;
        internal const string AppName     = "台球画线";
        /// <summary>
        /// Executable names carry the ".exe" extension, unlike AppName, so they can be used as file
        /// names as they stand.
        /// </summary>
        internal const string ExeName     = "台球画线.exe";
        internal const string UninstName  = "卸载.exe";
        internal const string Tagline     = "台球直播间全屏画线工具";
        internal const string DefaultLang = "";
        internal const string SetupFile   = "台球画线_v1.0_安装包_dormeria.exe";
        internal const string ExeOutDir   = "发布_nortavio";
    }
}
