using System.Drawing;
using System.Windows.Forms;

namespace PelneDor
{
    static class FormExtensions
    {
        /// <summary>
        /// Places the form so that its centre is at location.
        /// </summary>
        public static void setCenter(this Form form, Point location)
        {
            form.Location = new Point(location.X - form.Width / 2, location.Y - form.Height / 2);
        }
    }
}
