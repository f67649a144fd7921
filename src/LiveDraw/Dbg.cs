/*
 * Each call opens debug.log beside the executable, appends one UTF-8 line prefixed with a local
 * timestamp to the millisecond, and closes the file again.
 */
using System;
using System.IO;
using System.Text;

namespace LiveDraw
{
    // 调试日志: exe 旁边的 debug.log, 一行一条带时间; 绝不抛异常
    internal static class Dbg
    {
        internal static void Log(string text)
        {
            try
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "debug.log");
                File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + text + Environment.NewLine, Encoding.UTF8);
            }
            catch { }
        }
    }
}
