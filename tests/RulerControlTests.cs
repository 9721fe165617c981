/*
 * xUnit tests that put rulers and panels on a real Form, render the ruler with DrawToBitmap and
 * read single pixels from the result. Place, AddPanel and Paint build and render the scene. Dark
 * finds where ticks fall on one line across the ruler, and Every builds the evenly spaced places
 * those ticks should occupy. Labelled checks for number text beyond the ticks, and Unshaded checks
 * which probe columns keep the ruler's BackColor, which shows where the attached control is
 * shaded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace DALRALIA.Windows.Controls.Tests
{
    /// <summary>
    /// Each job of the ruler, run as a program runs it: the ruler and the controls it measures
    /// stand on a form, and the ruler is painted as the form would paint it.
    /// </summary>
    public class RulerControlTests
    {
        /// <summary>
        /// 96 pixels per inch divided by 25.4 mm per inch gives about 3.78 px per mm, so every
        /// expectation assumes 96 DPI rendering.
        /// </summary>
        private const double PixelsPerMillimeter = 96 / 25.4;

        [Fact]
        public void NewRulerTakesItsDefaultSize()
        {
            RulerControl ruler = new RulerControl();

            // The designer's 278x20, autoscaled from the 6x13 font it was laid out with to the
            // font here, at 96 DPI, where the constructor's rescale by DpiX/96 keeps it.
            SizeF font = ruler.CurrentAutoScaleDimensions;
            // For example, a 7x15 font would give 278*7/6 = 324.3, rounded to 324 px wide, and
            // 20*15/13 = 23.1, rounded to 23 px high.
            Assert.Equal(Size.Round(new SizeF(278 * font.Width / 6, 20 * font.Height / 13)), ruler.Size);
            Assert.True(ruler.Horizontal);
            Assert.Equal(RulerTypes.Millimeter, ruler.RulerScaleType);
        }

        [Theory]
        [InlineData(RulerTypes.Millimeter, PixelsPerMillimeter, 5 * PixelsPerMillimeter, 10 * PixelsPerMillimeter, 38, 19)]
        [InlineData(RulerTypes.Inch, 8, 16, 48, 96, 48)]
        [InlineData(RulerTypes.Pixel, 5, 10, 50, 100, 50)]
        public void EachUnitPaintsItsTicksAndNumbers(RulerTypes unit, double tick, double small, double big,
            int number, int noNumber)
        {
            using (Form form = new Form())
            {
                RulerControl ruler = Place(form, new Rectangle(0, 0, 200, 40));
                ruler.RulerScaleType = unit;
                Bitmap picture = Paint(ruler);

                // Short ticks are 5 px long, those on every small 7 px, on every big 10 px.
                Assert.Equal(Every(tick, 200), Dark(picture, true, 3));
                Assert.Equal(Every(small, 200), Dark(picture, true, 7));
                Assert.Equal(Every(big, 200), Dark(picture, true, 9));
                Assert.True(Labelled(picture, true, number));
                Assert.False(Labelled(picture, true, noNumber));
                // Pixel (2,2) lies near the top corner, away from the ticks and numbers.
                Assert.Equal(ruler.BackColor, picture.GetPixel(2, 2));
            }
        }

        [Fact]
        public void VerticalRulerCollapsesItsCrossAxisAndGrowsTicksFromTheRight()
        {
            using (Form form = new Form())
            {
                RulerControl ruler = Place(form, new Rectangle(0, 0, 300, 40));

                ruler.Horizontal = false;
                // Turning vertical shrinks the width to the minimum and keeps 40 as the height, so
                // the old 300 px width does not carry over to the new length.
                Assert.Equal(new Size(ruler.MinimumSize.Width, 40), ruler.Size);

                ruler.Size = new Size(40, 200);
                Bitmap picture = Paint(ruler);
                // Ticks on a vertical ruler grow from the right edge, so Dark reads the column 3
                // px in from the right.
                Assert.Equal(Every(PixelsPerMillimeter, 200), Dark(picture, false, 3));
                Assert.True(Labelled(picture, false, 38));

                ruler.Horizontal = true;
                Assert.Equal(new Size(40, ruler.MinimumSize.Height), ruler.Size);
            }
        }

        [Fact]
        public void OffsetShiftsAndZoomStretchesTheScale()
        {
            using (Form form = new Form())
            {
                RulerControl ruler = Place(form, new Rectangle(0, 0, 200, 40));

                ruler.Offset = 10;
                Bitmap picture = Paint(ruler);
                // The first tick moves to pixel 10, and the following ticks fall at 10+4 = 14 and
                // 10+8 = 18.
                Assert.Equal(Every(PixelsPerMillimeter, 200, 10), Dark(picture, true, 3));
                // The 10 mm label moves along with the ticks, from 38 to 10+38 = 48.
                Assert.True(Labelled(picture, true, 48));

                ruler.Offset = 0;
                // Offset is reset first so that zoom alone is measured.
                ruler.ZoomFactor = 2;
                picture = Paint(ruler);
                // Zoom 2 doubles the spacing to 7.56 px, so ticks fall at 0, 8, 15, 23 and so on.
                Assert.Equal(Every(2 * PixelsPerMillimeter, 200), Dark(picture, true, 3));
                Assert.True(Labelled(picture, true, 76));
                Assert.False(Labelled(picture, true, 38));
            }
        }

        [Theory]
        [InlineData(RulerTypes.Millimeter, "Width=5.3 Cm. Height=2.6 Cm.")]
        [InlineData(RulerTypes.Inch, "Width=2.1\" Height=1\"")]
        [InlineData(RulerTypes.Pixel, "Width=200 Pixels Height=100 Pixels")]
        public void AttachedControlIsMeasuredAndShaded(RulerTypes unit, string dimension)
        {
            using (Form form = new Form())
            {
                RulerControl ruler = Place(form, new Rectangle(0, 0, 300, 40));
                Panel panel = AddPanel(form, new Rectangle(50, 60, 200, 100));

                ruler.RulerScaleType = unit;
                ruler.AttachedControl = panel;

                Assert.Equal(dimension, ruler.Dimension);
                // The panel spans x 50 to 250 on the ruler. The probes at 48 and 252, just outside
                // it, keep BackColor, while 52 and 248 inside it are shaded.
                Assert.Equal(new int[] { 48, 252 }, Unshaded(ruler, 48, 52, 248, 252));
            }
        }

        [Fact]
        public void NestedControlIsShadedAtItsPlaceUnlessItHasNoWidth()
        {
            using (Form form = new Form())
            {
                RulerControl ruler = Place(form, new Rectangle(20, 0, 300, 40));
                // The inner panel starts at 50+10 = 60 on the form and, with the ruler at x 20, at
                // 40 on the ruler, so its 100 px width covers 40 to 140. Its size of 100x20 px is
                // 26.5x5.3 mm.
                Panel inner = AddPanel(AddPanel(form, new Rectangle(50, 60, 200, 100)), new Rectangle(10, 5, 100, 20));

                ruler.AttachedControl = inner;

                // The panel's and the control's places add up, less the ruler's own place.
                Assert.Equal("Width=2.6 Cm. Height=0.5 Cm.", ruler.Dimension);
                Assert.Equal(new int[] { 38, 146 }, Unshaded(ruler, 38, 42, 138, 146));

                inner.Width = 0;
                // The control is attached again after its width changes, so Dimension and the
                // shading are read against the new zero width.
                ruler.AttachedControl = inner;

                Assert.Equal("Width=0 Cm. Height=0.5 Cm.", ruler.Dimension);
                // With zero width, no probe is shaded, including 42 and 138, which were shaded
                // before.
                Assert.Equal(new int[] { 38, 42, 138, 146 }, Unshaded(ruler, 38, 42, 138, 146));
            }
        }

        [Fact]
        public void MarkColorShadesAndBackColorFills()
        {
            using (Form form = new Form())
            {
                RulerControl ruler = Place(form, new Rectangle(0, 0, 300, 40));
                Panel panel = AddPanel(form, new Rectangle(50, 60, 200, 100));
                ruler.AttachedControl = panel;

                ruler.MarkColor = Color.Red;
                ruler.BackColor = Color.Blue;
                Bitmap picture = Paint(ruler);

                // The values are compared by ToArgb because Color equality also compares whether a
                // color is named, and GetPixel returns an unnamed color.
                Assert.Equal(Color.Blue.ToArgb(), picture.GetPixel(20, 2).ToArgb());
                bool red = false;
                // Column 100 is inside the panel's span. The loose channel limits accept any
                // clearly red pixel in the top 30 rows instead of exactly Color.Red.
                for (int y = 0; y < 30; y++)
                {
                    Color color = picture.GetPixel(100, y);
                    red |= color.R > 200 && color.G < 150 && color.B < 150;
                }
                Assert.True(red);
            }
        }

        private static RulerControl Place(Form form, Rectangle bounds)
        {
            RulerControl ruler = new RulerControl();
            form.Controls.Add(ruler);
            ruler.Bounds = bounds;
            return ruler;
        }

        private static Panel AddPanel(Control parent, Rectangle bounds)
        {
            Panel panel = new Panel();
            panel.Bounds = bounds;
            parent.Controls.Add(panel);
            return panel;
        }

        private static Bitmap Paint(Control control)
        {
            Bitmap picture = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(picture, new Rectangle(Point.Empty, control.Size));
            return picture;
        }

        /// <summary>
        /// The places along the ruler of the dark pixels on the line depth pixels in from its far
        /// edge, the edge that ticks grow from.
        /// </summary>
        private static List<int> Dark(Bitmap picture, bool horizontal, int depth)
        {
            List<int> places = new List<int>();
            // The scan runs along the ruler's length: its width when horizontal, its height when
            // vertical.
            for (int i = 0; i < (horizontal ? picture.Width : picture.Height); i++)
            {
                Color color = horizontal ? picture.GetPixel(i, picture.Height - depth) : picture.GetPixel(picture.Width - depth, i);
                // A pixel counts as dark when its red channel is below 100.
                if (color.R < 100) places.Add(i);
            }
            return places;
        }

        private static List<int> Every(double pixels, int length, int start = 0)
        {
            List<int> places = new List<int>();
            // Each place rounds k*pixels on its own, so fractional spacing does not build up
            // error: 3.78 px gives 0, 4, 8, 11, 15. The loop stops at the first place at or beyond
            // length.
            for (int k = 0; start + Math.Round(k * pixels) < length; k++) places.Add(start + (int)Math.Round(k * pixels));
            return places;
        }

        /// <summary>
        /// Whether a number is painted beyond the longest tick at place: above it on a horizontal
        /// ruler, left of it on a vertical one.
        /// </summary>
        private static bool Labelled(Bitmap picture, bool horizontal, int place)
        {
            int across = horizontal ? picture.Height : picture.Width;
            // Starting at depth 11, one pixel past the longest 10 px tick, means tick pixels are
            // never read as text. The scan continues to the opposite edge.
            for (int depth = 11; depth <= across; depth++)
            {
                // A window of 2 px on each side tolerates numbers that are not centred exactly on
                // the tick.
                for (int i = place - 2; i <= place + 2; i++)
                {
                    Color color = horizontal ? picture.GetPixel(i, across - depth) : picture.GetPixel(across - depth, i);
                    if (color.R < 100) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Those of the places along a horizontal ruler whose top pixel shows the ruler's BackColor.
        /// </summary>
        private static int[] Unshaded(RulerControl ruler, params int[] places)
        {
            Bitmap picture = Paint(ruler);
            // Row 1 is probed near the top edge, where the shading shows away from the ticks.
            return Array.FindAll(places, x => picture.GetPixel(x, 1).ToArgb() == ruler.BackColor.ToArgb());
        }
    }
}
