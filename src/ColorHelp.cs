using System;
using Windows.UI;

namespace MidaTia
{
    class ColorHelp
    {
        /// <summary>
        /// "#AARRGGBB" to a Color.
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        public static Color HtmlToColor(string html)
        {
            var argb = Convert.FromHexString(html.TrimStart('#'));
            return Color.FromArgb(argb[0], argb[1], argb[2], argb[3]);
        }
    }
}
