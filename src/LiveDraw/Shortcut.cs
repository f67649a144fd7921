using System.Windows.Forms;

namespace LiveDraw
{
    // 一个快捷键: Id 对应 RunShortcut 的动作, Name 是 Lang 表里的显示名
    internal class Shortcut
    {
        internal readonly string Id;
        internal readonly string Name;
        internal Keys Key;
        internal bool Ctrl, Shift, Alt;

        internal Shortcut(string id, string name, Keys key)
        {
            Id = id;
            Name = name;
            Key = key;
        }
    }
}
