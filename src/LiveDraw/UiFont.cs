using System;
using System.Drawing;

namespace LiveDraw {
    // Shared UI font. The family is picked from the UI language so every language
    // gets a native-looking font.
    internal static class UiFont {
        private static string family;

        // Language changed: forget the cached family so widgets created afterwards
        // pick up the new language's font too.
        internal static void Reset() { family = null; }

        internal static string Family {
            get {
                if (family != null) return family;
                // Also the fallback for any language code not listed below.
                string f = "Microsoft YaHei";                 // zh-CN
                if (Lang.Code == "ko") f = "Malgun Gothic";
                else if (Lang.Code == "en") f = "Segoe UI";
                else if (Lang.Code == "ja") f = Has("Yu Gothic UI") ? "Yu Gothic UI"
                                              : Has("Meiryo UI") ? "Meiryo UI" : "Microsoft YaHei";
                family = f;
                return family;
            }
        }

        /// <summary>
        /// Font silently substitutes a fallback family for a missing one, so a name mismatch means
        /// the font is not installed; any exception also counts as missing.
        /// </summary>
        private static bool Has(string name) {
            try {
                using (Font probe = new Font(name, 9f))
                    return string.Equals(probe.Name, name, StringComparison.OrdinalIgnoreCase);
            } catch { return false; }
        }

        /// <summary>
        /// Returns a new Font on each call; the caller owns and disposes it.
        /// </summary>
        internal static Font Get(float size) {
            return new Font(Family, size);
        }

        internal static Font Get(float size, FontStyle style) {
            return new Font(Family, size, style);
        }
    }
}
