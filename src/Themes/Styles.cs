/*
 * Picks chart colours by index from a fixed list of ten brushes.
 */
using System.Windows.Media;

namespace RenleTix.Themes
{
    public static class Styles
    {
        /// <summary>
        /// 曲线颜色，按序号循环使用
        /// </summary>
        static readonly Brush[] foregrounds =
        {
            Brushes.DodgerBlue, Brushes.OrangeRed, Brushes.ForestGreen, Brushes.DarkOrchid, Brushes.Goldenrod,
            Brushes.Teal, Brushes.Crimson, Brushes.SaddleBrown, Brushes.SlateGray, Brushes.DeepPink
        };

        public static Brush GetForeground(int index)
        {
            // The double modulo keeps negative indexes in range: -1 gives 9, the last brush, and
            // 12 gives 2.
            return foregrounds[((index % foregrounds.Length) + foregrounds.Length) % foregrounds.Length];
        }
    }
}
