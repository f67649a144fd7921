/*
 * Holds one stroke. Tool, color and width are fixed at construction, while the Points list itself
 * can still grow after the first point.
 */
using System.Collections.Generic;
using System.Drawing;

namespace LiveDraw
{
    // 一笔: 工具 + 颜色 + 粗细 + 点列 (第一个点是按下处)
    internal class Stroke
    {
        internal readonly string Tool;
        internal readonly Color Color;
        internal readonly int Width;
        internal readonly List<Point> Points = new List<Point>();

        internal Stroke(string tool, Color color, int width, Point firstPoint)
        {
            Tool = tool;
            Color = color;
            Width = width;
            Points.Add(firstPoint);
        }
    }
}
