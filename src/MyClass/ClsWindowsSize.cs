/*
 * Multiplies the font size of a control and of all its nested children by ratio, children first,
 * keeping family, style, unit and character set; with ratio 1.25 a size of 9 becomes 11.25.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CalriTix.MyClass
{
    public class ClsWindowsSize
    {
        /// <summary>
        /// コントロールとその子コントロールのフォントを ratio 倍にする。
        /// 子を先に変えるので、親のフォントを引き継ぐ子が二度拡大されることはない。
        /// </summary>
        public static void FontSizeChange2(Control ctl, float ratio)
        {
            foreach (Control child in ctl.Controls)
            {
                FontSizeChange2(child, ratio);
            }
            Font font = ctl.Font;
            ctl.Font = new Font(font.FontFamily, font.Size * ratio, font.Style, font.Unit, font.GdiCharSet);
        }
    }
}
