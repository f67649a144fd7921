/*
 * Startup first builds the canvas, then the toolbar, and links the two. Application.Run() is then
 * called with no main form, so the message loop keeps running until something calls
 * Application.Exit or ExitThread. Any exception thrown during startup or inside the loop is
 * written to error.log and reported in a message box.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace LiveDraw
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            try
            {
                Start();
                Application.Run();
            }
            catch (Exception ex)
            {
                try
                {
                    // The inner try keeps a failure to write the log or show the box from escaping
                    // Main.
                    File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "error.log"), ex.ToString(), Encoding.UTF8);
                    MessageBox.Show(Lang.F("启动失败：{0}\n详情见 error.log", ex.Message), Lang.T("画线工具"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch { }
            }
        }

        // 画布先起 (构造时读 shortcuts.ini 并定语言), 再起工具栏, 两个都显示
        internal static OverlayForm Start()
        {
            Application.EnableVisualStyles();
            OverlayForm overlay = new OverlayForm();
            ToolbarForm toolbar = new ToolbarForm(overlay);
            // The toolbar needs the canvas in its constructor, so the back link can only be set
            // once both exist.
            overlay.Toolbar = toolbar;
            overlay.Show();
            toolbar.Show();
            return overlay;
        }
    }
}
