/*
 * Drives the running app's settings window through the shared AppFixture, clicking and typing as a
 * user would, then checks Overlay state, the window's texts and the saved ini. Each test resets
 * the app in its constructor and calls Open, which clicks the toolbar's settings button, takes
 * SettingsForm.Current and selects a tab. Find, Swatch and Record search only that selected tab,
 * so Open must come first and must be called again after the window is closed. Tests in the "app"
 * collection share one app, so they run one at a time.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static LiveDraw.Tests.AppFixture;

namespace LiveDraw.Tests
{
    // The settings window as the toolbar opens it, used with real clicks and keys.
    [Collection("app")]
    public class SettingsTests
    {
        private readonly AppFixture app;
        /// <summary>
        /// Set by Open and null until then, so every helper below depends on Open having run.
        /// </summary>
        private SettingsForm window;

        public SettingsTests(AppFixture app)
        {
            this.app = app;
            // xUnit builds a new instance for each test, so Reset runs before every test and each
            // one starts from the same settings.
            app.Reset();
        }

        private void Open(int tab)
        {
            // Locates the settings button by the position of "settings" in ToolbarForm.KINDS
            // rather than a fixed index.
            app.ClickOn(app.Toolbar.Buttons[Array.IndexOf(ToolbarForm.KINDS, "settings")]);
            window = app.Ui(() => SettingsForm.Current);
            app.Ui(() => window.Tabs.SelectedIndex = tab);
            // Gives the newly selected tab time to show before any click lands on it.
            Thread.Sleep(300);
        }

        private T Find<T>(Func<T, bool> match) where T : Control
        {
            // Searching only the selected tab keeps a match from picking up a same-looking control
            // on another tab.
            return app.Ui(() => AppFixture.Find(window.Tabs.SelectedTab, match));
        }

        private Button Swatch(Color c, int nth = 0)
        {
            // nth is counted down only for buttons whose colour matches, because && checks the
            // colour first. With nth = 1, the first white button tests 1 == 0, which fails and
            // leaves nth at 0, and the second white button then matches.
            return app.Ui(() => AppFixture.Find<Button>(window.Tabs.SelectedTab, b => b.BackColor.ToArgb() == c.ToArgb() && nth-- == 0));
        }

        private void Record(string id, string keys)
        {
            // Clicking the key_ button starts recording, so the next key sent becomes the new
            // binding.
            app.ClickOn(Find<Button>(b => b.Name == "key_" + id));
            Key(keys);
            Thread.Sleep(300);   // the recorded key is released before the overlay listens again
        }

        [Fact]
        public void OpensFromToolbarAndTrayOnceAndDoneClosesIt()
        {
            Open(0);
            Assert.NotNull(window);
            // While the window is open, the overlay's SettingsBounds must cover exactly the
            // window's area.
            Assert.Equal(app.Ui(() => window.Bounds), app.Ui(() => Overlay.SettingsBounds));
            app.Ui(() => app.Toolbar.TrayMenu.Items[1].PerformClick());   // 设置…
            // Opening from the tray must return the same instance, not a second window.
            Assert.Same(window, app.Ui(() => SettingsForm.Current));
            app.ClickOn(app.Ui(() => AppFixture.Find<Button>(window, b => b.Text == "完成")));
            Assert.Null(app.Ui(() => SettingsForm.Current));
            // Once the window closes, the overlay no longer reserves its area.
            Assert.True(app.Ui(() => Overlay.SettingsBounds.IsEmpty));
        }

        [Fact]
        public void LanguageSwitchesEverywhereAndIsKept()
        {
            Open(0);
            ComboBox combo = app.Ui(() => AppFixture.Find<ComboBox>(window, c => true));
            // Entry i belongs to language (i + 1) % 5, so the loop picks indices 1, 2, 3, 4 and
            // then 0. The first pick is index 1, so it differs from index 0, the language the
            // tests expect after Reset.
            string[] titles = { "畫線設置", "Settings", "그리기 설정", "描画設定", "画线设置" };
            string[] tips = { "退出程序", "Quit", "프로그램 종료", "終了", "退出程序" };
            for (int i = 0; i < 5; i++)
            {
                int index = (i + 1) % 5;
                app.Ui(() => combo.SelectedIndex = index);
                Thread.Sleep(200);
                Assert.Equal(titles[i], app.Ui(() => window.Text));
                // Button 14's tooltip shows that the toolbar, not only this window, follows the
                // language.
                Assert.Equal(tips[i], app.Ui(() => app.Toolbar.Tips.GetToolTip(app.Toolbar.Buttons[14])));
                Assert.Contains("lang=" + Lang.Codes[index], File.ReadAllText(Ini));
                // The combo is looked up again because a language switch rebuilds the window,
                // which leaves the old reference stale.
                combo = app.Ui(() => AppFixture.Find<ComboBox>(window, c => true));
            }
            app.Ui(() => combo.SelectedIndex = 3);
            Thread.Sleep(200);
            Assert.Equal(3, app.Ui(() => Overlay.PenWidth));   // rebuilding the window changed no setting
            // Lang.Set("zh") runs first, so getting "ko" proves that LoadShortcuts reads the saved
            // language back from the ini.
            Assert.Equal("ko", app.Ui(() => { Lang.Set("zh"); Overlay.LoadShortcuts(); return Lang.Code; }));   // as at a restart
        }

        [Fact]
        public void PenColourWidthAndTool()
        {
            Open(0);
            app.ClickOn(Swatch(Overlay.Palette[5]));
            Assert.Equal(5, app.Ui(() => Overlay.ColorIndex));
            // The swatch is found again after the click and must now carry the check mark.
            Button picked = Swatch(Overlay.Palette[5]);
            Assert.Equal("✓", app.Ui(() => picked.Text));
            // Setting the value directly fires the same change a slider drag would.
            app.Ui(() => Find<TrackBar>(t => true).Value = 10);
            Assert.Equal(10, app.Ui(() => Overlay.PenWidth));
            app.ClickOn(Find<RadioButton>(r => r.Text == "箭头"));
            // This tool is index 4 in Overlay.ToolIndex.
            Assert.Equal(4, app.Ui(() => Overlay.ToolIndex));
        }

        [Fact]
        public void OutlineIsSetAndDrawn()
        {
            Open(0);
            app.ClickOn(Find<CheckBox>(c => c.Text == "启用"));
            app.ClickOn(Swatch(Color.White, 1));   // the outline's white, after the pen's
            // Sets the outline width to 4 while the pen keeps its width of 3.
            app.Ui(() => Find<NumericUpDown>(n => true).Value = 4);
            Assert.Equal(1, app.Ui(() => Overlay.OutlineColorIndex));
            Assert.Contains("outline=1", File.ReadAllText(Ini));
            app.ClickOn(app.Ui(() => AppFixture.Find<Button>(window, b => b.Text == "完成")));
            // Closes settings, then F4 picks the single straight-line tool.
            Key("F4");
            Drag(new Point(40, 600), new Point(120, 600), new Point(200, 600));
            // The pixel 4 below the stroke's centre lies outside the 3-pixel pen stroke, so
            // finding white there shows the outline was drawn.
            Assert.Equal(White.ToArgb(), app.Snap().At(120, 604).ToArgb());
        }

        [Fact]
        public void ToolbarLookChangesAndResets()
        {
            Open(1);
            app.ClickOn(Swatch(Overlay.ToolbarBacks[8]));
            app.ClickOn(Swatch(Overlay.ToolbarLines[3]));
            Assert.Equal(Overlay.ToolbarBacks[8], app.Ui(() => app.Toolbar.BackColor));
            // Background 8 is expected to count as a dark toolbar.
            Assert.True(app.Ui(() => Overlay.ToolbarDark));
            Assert.Equal(3, app.Ui(() => Overlay.ToolbarLineIndex));
            app.ClickOn(Find<Button>(b => b.Text == "恢复默认外观"));
            // The defaults restored are background 1 and line colour 0.
            Assert.Equal(1, app.Ui(() => Overlay.ToolbarBackIndex));
            Assert.Equal(0, app.Ui(() => Overlay.ToolbarLineIndex));
        }

        [Fact]
        public void RebindsWithModifiersAndTakesOverAHeldCombination()
        {
            Open(2);
            app.ClickOn(Find<Button>(b => b.Name == "key_free"));
            Assert.Equal("请按键…", app.Ui(() => Find<Button>(b => b.Name == "key_free").Text));
            // While recording, input is blocked and no hotkey is active, so the pressed keys reach
            // the recorder instead of switching tools.
            Assert.True(app.Ui(() => Overlay.InputBlocked && Overlay.HotkeyActiveCount == 0));
            Key("ctrl+shift+g");
            Thread.Sleep(300);
            Assert.Equal("Ctrl+Shift+G", app.Ui(() => Find<Button>(b => b.Name == "key_free").Text));
            Assert.False(app.Ui(() => Overlay.InputBlocked));
            Record("poly", "F4");
            // F4 belonged to line, so binding it to poly swaps the keys and line takes poly's F3.
            Assert.Equal(Keys.F3, app.Ui(() => Overlay.FindShortcut("line").Key));   // line gets poly's old key
            Record("circle", "alt+c");
            Key("ctrl+shift+g");
            // The new bindings work at once: free is tool 1 and circle is tool 5.
            Assert.Equal(1, app.Ui(() => Overlay.ToolIndex));
            Key("alt+c");
            Assert.Equal(5, app.Ui(() => Overlay.ToolIndex));
            Assert.Contains("free=Ctrl+Shift+G", File.ReadAllText(Ini));
        }

        [Fact]
        public void EscCancelsRecordingAndGivesTheHotkeysBack()
        {
            Open(2);
            Record("rect", "Escape");
            Assert.Equal("F7", app.Ui(() => Find<Button>(b => b.Name == "key_rect").Text));
            // Escape leaves rect at F7 and brings all 9 hotkeys back.
            Assert.Equal(9, app.Ui(() => Overlay.HotkeyActiveCount));
            Assert.False(app.Ui(() => Overlay.InputBlocked));
            Key("F7");
            Assert.Equal(6, app.Ui(() => Overlay.ToolIndex));
        }

        [Fact]
        public void BoundUndoWorksAndKeysReset()
        {
            Open(2);
            // Undo starts with no key, as the empty text after the key reset shows.
            Record("undo", "ctrl+z");
            app.ClickOn(app.Ui(() => AppFixture.Find<Button>(window, b => b.Text == "完成")));
            Key("F4");
            Drag(new Point(40, 100), new Point(100, 100), new Point(160, 100));
            Key("ctrl+z");
            // Ctrl+Z erased the line through (100, 100) because it is now bound to undo.
            Assert.True(app.Snap().Empty(100, 100));
            Open(2);
            app.ClickOn(Find<Button>(b => b.Text == "恢复默认键位"));
            Assert.Equal("", app.Ui(() => Find<Button>(b => b.Name == "key_undo").Text));
        }

        [Fact]
        public void ExclusiveModeTogglesAndStatusTellsIt()
        {
            Open(2);
            // This tab's first checkbox is the exclusive toggle. Exclusive mode is on at the
            // start, so the first click turns it off.
            CheckBox exclusive = Find<CheckBox>(c => true);
            app.ClickOn(exclusive);
            Assert.Equal("当前：普通监听模式（不会抢占其他软件的按键）。若按下没反应，勾选上方独占。", app.Ui(() => window.Status.Text));
            Key("F5");   // polled now
            Assert.Equal(4, app.Ui(() => Overlay.ToolIndex));
            app.ClickOn(exclusive);
            Assert.Equal("当前：独占模式，已独占 9 个快捷键。", app.Ui(() => window.Status.Text));
            // A bare letter stays on normal listening, so exclusive mode now holds 8 keys and the
            // status names poly as listened for.
            Record("poly", "q");   // a bare letter is never taken from other programs
            Assert.Equal("当前：独占模式，已独占 8 个快捷键；连续直画 走普通监听（不抢系统按键）。", app.Ui(() => window.Status.Text));
            Key("q");
            Assert.Equal(2, app.Ui(() => Overlay.ToolIndex));
        }

        [Fact]
        public void KeysHeldByAnotherProgramFallBackToListeningAndTheStatusSaysSo()
        {
            // Exclusive mode is turned off so that the second copy can register F1 to F9 first.
            app.Ui(() => Overlay.ExclusiveHotkeys = false);
            string dir = StartTests.CopyApp();
            // The ini gives the second copy a known language and no other settings.
            File.WriteAllText(Path.Combine(dir, "shortcuts.ini"), "lang=zh\n");
            using (Process other = StartTests.Launch(dir, null, null))
            {
                string log = Path.Combine(dir, "debug.log");
                // Waits up to 100 × 100 ms for the second copy's debug.log to mention hotkeys,
                // which marks it as holding them.
                for (int i = 0; i < 100 && !(File.Exists(log) && File.ReadAllText(log).Contains("hotkeys")); i++) Thread.Sleep(100);
                app.Ui(() => Overlay.ExclusiveHotkeys = true);   // registers while the other program holds F1-F9
                // Killing the copy frees the keys, but this app's failed registrations stay as
                // they are, and the status below reports that.
                other.Kill();
                other.WaitForExit();
            }
            Open(2);
            Assert.Equal("当前：独占模式，已独占 0 个快捷键。\n已被其他软件占用：鼠标（不画） / 自由画 / 连续直画 / 单直画线 / 箭头线 / 圆 / 方框 / 换颜色 / 细 / 粗，请改成 Ctrl+F1 这类组合键。",
                         app.Ui(() => window.Status.Text));
            // A conflict turns the status text red.
            Assert.Equal(Color.FromArgb(210, 40, 40), app.Ui(() => window.Status.ForeColor));
            Assert.True(app.Ui(() => TextRenderer.MeasureText(window.Status.Text, window.Status.Font, new Size(window.Status.Width, 0), TextFormatFlags.WordBreak).Height <= window.Status.Height));   // none of it cut off
            Key("F5");   // listened for instead
            Assert.Equal(4, app.Ui(() => Overlay.ToolIndex));
        }

        [Fact]
        public void HelpAndAboutShowTheirTextsAndTheLinkOpensTheSite()
        {
            Open(3);
            // Reads the texts of every control in the help tab's first container, in order.
            string[] help = app.Ui(() => window.Tabs.SelectedTab.Controls[0].Controls.Cast<Control>().Select(c => c.Text).ToArray());
            Assert.Equal("台球画线  V1.0", help[0]);
            Assert.StartsWith("1. 双击 台球画线.exe，", help[3]);
            // The last help line is the contact line.
            Assert.Equal("开发者：dormeria\u3000\u3000联系：support@drawtool.example", help.Last());
            Open(4);
            string opened = Path.Combine(app.Temp, "opened.txt");
            string bin = Path.Combine(app.Temp, "bin");
            Directory.CreateDirectory(bin);
            // Creates a fake xdg-open that writes its first argument to opened.txt, so the link's
            // target can be read back without opening a browser.
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" > '" + opened + "'\n");
            Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            // Putting bin first in PATH makes the link click find the fake xdg-open before any
            // real one.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
            app.ClickOn(Find<LinkLabel>(l => l.Text == Brand.Site));
            // Waits up to 5 seconds for the fake opener to run.
            for (int i = 0; i < 50 && !File.Exists(opened); i++) Thread.Sleep(100);
            Assert.Equal(Brand.SiteUrl, File.ReadAllText(opened).Trim());
            Assert.NotNull(Find<Label>(l => l.Text == "© 2026 dormeria\u3000保留所有权利"));
        }
    }
}
