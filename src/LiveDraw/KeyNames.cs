using System;
using System.Windows.Forms;

namespace LiveDraw
{
    internal static class KeyNames
    {
        // 键名 → Keys (SaveShortcuts 写的是 Keys.ToString(): "F1" "A" "D1" "Oemplus" …), 不分大小写; 不认识的 → Keys.None
        internal static Keys Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return Keys.None;
            string t = text.Trim();
            // Each Keys name is tried ignoring case, and an unknown name falls through to
            // Keys.None instead of throwing.
            foreach (string name in Enum.GetNames(typeof(Keys)))
                if (string.Equals(name, t, StringComparison.OrdinalIgnoreCase))
                    return (Keys)Enum.Parse(typeof(Keys), name);
            return Keys.None;
        }
    }
}
