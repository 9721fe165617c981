/*
 * Builds a form with a horizontal ruler along the top and a vertical ruler down the left, each
 * starting 40 px in so the two meet at the corner without overlapping, plus a panel holding a
 * docked multiline text box. The same optional command-line settings are applied to both rulers.
 * Each ruler then has the panel attached and writes its Dimension to the console before the form
 * is run.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace DALRALIA.Windows.Controls.Example
{
    /// <summary>
    /// Shows a horizontal and a vertical ruler, both attached to a panel holding a text box, and
    /// writes each ruler's Dimension. Arguments: [Millimeter|Inch|Pixel] [ZoomFactor] [Offset].
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Form form = new Form();
            form.Text = "RulerControl";
            form.ClientSize = new Size(480, 320);

            RulerControl top = new RulerControl();
            top.Location = new Point(40, 0);
            top.Size = new Size(440, 40);
            RulerControl left = new RulerControl();
            left.Horizontal = false;
            left.Location = new Point(0, 40);
            left.Size = new Size(40, 280);

            Panel panel = new Panel();
            panel.Location = new Point(100, 90);
            panel.Size = new Size(200, 100);
            TextBox text = new TextBox();
            text.Multiline = true;
            text.Dock = DockStyle.Fill;
            text.Text = "The rulers are attached to this panel.";
            panel.Controls.Add(text);
            form.Controls.AddRange(new Control[] { top, left, panel });

            foreach (RulerControl ruler in new RulerControl[] { top, left })
            {
                // Enum.Parse is told to ignore case, so "inch" works, and a name that is not a
                // RulerTypes member throws before any window appears.
                if (args.Length > 0) ruler.RulerScaleType = (RulerTypes)Enum.Parse(typeof(RulerTypes), args[0], true);
                // The invariant culture makes "." the decimal separator whatever the machine's
                // locale.
                if (args.Length > 1) ruler.ZoomFactor = float.Parse(args[1], CultureInfo.InvariantCulture);
                if (args.Length > 2) ruler.Offset = float.Parse(args[2], CultureInfo.InvariantCulture);
                ruler.AttachedControl = panel;
                // Dimension is read only after the unit, zoom, offset and attached panel are all
                // set.
                Console.WriteLine(ruler.Dimension);
            }

            Application.Run(form);
        }
    }
}
