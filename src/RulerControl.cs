/*
 * Draws a ruler strip graduated in millimetres, inches or pixels, and can shade the span covered
 * by an attached control. Setting AttachedControl or RulerScaleType calls SetControlDimension.
 * That method resolves the attached control's location against this ruler's parent, converts its
 * location and size to device units into cntPoints, and builds the Dimension text. OnPaint
 * reselects the page unit, tick spacing and labels from the scale type, shades the cntPoints span
 * with a gradient, then draws ticks and numbers. The fields scale and unit are written by both
 * methods.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Globalization;
using Common;

namespace DALRALIA.Windows.Controls
{
    /// <summary>
    /// These values are the switch keys in OnPaint and SetControlDimension. Any other value falls
    /// to the default branch, which leaves the previous tick settings untouched.
    /// </summary>
    public enum RulerTypes : int
    {
        Millimeter = 0,
        Inch = 1,
        Pixel = 2
    }

    public partial class RulerControl : UserControl
    {
        private Pen pen = null;
        private PenProperties penProps = null;
        private StringFormat format;
        private float offset = 0;
        private bool horizontal = true;
        private Color markColor = Color.Silver;
        private Control attachedControl = null;
        private RulerTypes rulerType = RulerTypes.Millimeter;
        private string dimension = string.Empty;
        /// <summary>
        /// Index 0 holds the attached control's location and index 1 its size, both converted to
        /// device units. The array stays null until a control is attached.
        /// </summary>
        private PointF[] cntPoints = null;
        /// <summary>
        /// OnPaint rewrites these on every paint. step is the loop increment, multiples of small
        /// and big get longer ticks, and multiples of number get a label equal to i / scale.
        /// </summary>
        private int scale = 0;
        private int step = 0;
        private int small = 0;
        private int big = 0;
        private int number = 0;
        private string unit = string.Empty;
        /// <summary>
        /// Multiplies the PageScale chosen for each scale type, in both OnPaint and
        /// SetControlDimension.
        /// </summary>
        private float zoomFactor = 1.0F;

        public Control AttachedControl
        {
            get { return attachedControl; }
            set
            {
                attachedControl = value;
                // Recomputed before Invalidate so that the next paint shades the new control's
                // span.
                SetControlDimension();
                Invalidate();
            }
        }
        [CustomBrowsable(true)]
        public RulerTypes RulerScaleType
        {
            get { return rulerType; }
            set
            {
                rulerType = value;
                SetControlDimension();
                this.Invalidate();
            }
        }
        public bool Horizontal
        {
            get { return horizontal; }
            set
            {
                horizontal = value;
                // Only the ruler's thickness is snapped to MinimumSize; the length along the ruler
                // is kept. With the designer's 20x20 minimum, a horizontal ruler becomes 20 high.
                if (horizontal)
                {
                    // Top
                    this.Size = new Size(this.Size.Width, this.MinimumSize.Height);
                }
                else
                {
                    // Left
                    this.Size = new Size(this.MinimumSize.Width, this.Size.Height);
                }
            }
        }
        [CustomBrowsable(true)]
        public Color MarkColor
        {
            get { return markColor; }
            set
            {
                markColor = value;
                Invalidate();
            }
        }
        [CustomBrowsable(true)]
        public new Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                // Forwards straight to the inherited property. No separate repaint is requested
                // here.
                base.BackColor = value;
            }
        }
        public float Offset
        {
            get { return offset; }
            set
            {
                // Added to every tick and label position after conversion to device units, which
                // shifts the whole scale.
                offset = value;
                Invalidate();
            }
        }
        public string Dimension
        {
            get { return dimension; }
            // Written only by SetControlDimension; outside the assembly it is read-only.
            internal set { dimension = value; }
        }
        public float ZoomFactor
        {
            get { return zoomFactor; }
            set
            {
                // Only repaints. cntPoints and Dimension keep the old zoom until AttachedControl
                // or RulerScaleType is set again.
                zoomFactor = value;
                Invalidate();
            }
        }

        public RulerControl()
        {
            InitializeComponent();

            // penProps wraps this pen, so any edit through it fires PropertyChanged and ends in
            // Invalidate.
            this.pen = new Pen(Color.Black, 0.01F);
            this.penProps = new PenProperties(pen);
            this.penProps.PropertyChanged += new EventHandler(penProps_PropertyChanged);

            Graphics g = this.CreateGraphics();

            g.PageUnit = GraphicsUnit.Pixel;
            // Rescales the designer size for the screen DPI. At 144 dpi PageScale is 1.5, so the
            // 278x20 design size becomes 417x30 device pixels.
            g.PageScale = g.DpiX / 96;

            // Convert point from Page space to Device space.
            Point[] sizePoints = { new Point(this.Size) };
            g.TransformPoints(CoordinateSpace.Page, CoordinateSpace.Device, sizePoints);
            g.Dispose();

            this.Size = new Size(sizePoints[0]);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics myGraphics = e.Graphics;

            switch (rulerType)
            {
                case RulerTypes.Millimeter:
                    myGraphics.PageUnit = GraphicsUnit.Millimeter;
                    myGraphics.PageScale = 1.0F * zoomFactor;
                    // In millimetres each step is 1 mm. Ticks every 5 mm are medium, every 10 mm
                    // long, and the label i / 10 gives centimetres.
                    step = 1;
                    small = 5;
                    big = 10;
                    number = 10;
                    scale = 10;
                    unit = " Cm.";
                    break;
                case RulerTypes.Inch:
                    myGraphics.PageUnit = GraphicsUnit.Inch;
                    // One page unit here is a twelfth of an inch. Labels fall every 12 units, and
                    // i / 12 gives whole inches.
                    myGraphics.PageScale = 1.0F / 12.0F * zoomFactor;
                    step = 1;
                    small = 2;
                    big = 6;
                    number = 12;
                    scale = 12;
                    unit = "\"";
                    break;
                case RulerTypes.Pixel:
                    // PageUnit is not assigned in this case, so it keeps whatever the Graphics
                    // already has; only the zoom is applied.
                    myGraphics.PageScale = zoomFactor;
                    step = 5;
                    small = 10;
                    big = 50;
                    number = 100;
                    scale = 1;
                    unit = " Pixels";
                    break;
                default:
                    break;
            }

            // Index 1 sets the maximum tick length, index 2 the control size, index 3 the ruler's
            // location, used to align the shading, and index 4 the offset. All five are converted
            // together by the transform below.
            PointF[] points ={						
								new PointF(2.0F,2.0F), //X, Y	
								new PointF(10.0F,10.0F),	//Width and Height
                                new Point(this.Size), //Width in pixels of this control
                                this.Location,
                                new PointF(offset,offset)	//Offset						
						  };

            // Convert rectangle dimensions from baseline units to pixels.						
            myGraphics.TransformPoints(CoordinateSpace.Page,  // source 
                               CoordinateSpace.Device,// dest
                               points);

            // For a horizontal ruler, total is the converted height, where ticks start, and factor
            // is the converted height of the 10-unit reference.
            float factor = (horizontal) ? points[1].Y : points[1].X;
            // The sum of converted width and height is used as the loop bound, so the loop covers
            // the long side whichever orientation is set.
            int size = (int)(points[2].X + points[2].Y);
            float total = (horizontal) ? points[2].Y : points[2].X;

            if (this.attachedControl != null)
            {
                if (this.cntPoints != null)
                {
                    if (this.cntPoints.Length != 0)
                    {
                        // Shading is skipped when the attached control has zero or negative width
                        // or height.
                        if (this.cntPoints[1].X > 0 && this.cntPoints[1].Y > 0)
                        {
                            RectangleF theRect;
                            if (this.horizontal)
                            {
                                // The start is shifted by the ruler's own converted location, so
                                // the shading lines up with the attached control's position in the
                                // shared parent. The width is rounded up to a whole unit.
                                theRect = new RectangleF(this.cntPoints[0].X - points[3].X, 0, (float)Math.Ceiling(this.cntPoints[1].X), total);
                                using (LinearGradientBrush brush = new LinearGradientBrush(theRect, Color.White, this.MarkColor, 
                                    LinearGradientMode.Vertical))
                                    e.Graphics.FillRectangle(brush, theRect);
                            }
                            else
                            {
                                theRect = new RectangleF(0, this.cntPoints[0].Y - points[3].Y, total, (float)Math.Ceiling(this.cntPoints[1].Y));
                                using (LinearGradientBrush brush = new LinearGradientBrush(theRect, Color.White, this.MarkColor,
                                    LinearGradientMode.Horizontal))
                                    e.Graphics.FillRectangle(brush, theRect);
                            }
                        }
                    }
                }
            }

            for (float i = 0; i < size; i = i + step)
            {

                float l_factor = 0.5F;

                // Tick length factors, in millimetres: i=10 gives 1.0, a full tick; i=5 gives 0.7;
                // i=3 gives 0.5.
                bool isSmall = ((i % small) == 0);

                if (isSmall)
                {
                    if ((i % big) == 0)
                    {
                        l_factor = 1.0F;
                    }
                    else
                    {
                        l_factor = 0.7F;
                    }
                }

                if (horizontal)
                {
                    myGraphics.DrawLine(this.pen, (i + points[4].X), total, i + points[4].X, (total - l_factor * factor));
                    // A label is centred horizontally on its tick and sits just above the tick's
                    // top. For example, i=30 in millimetres draws "3".
                    if ((i % number) == 0)
                    {
                        string l_text = (i / scale).ToString(CultureInfo.InvariantCulture);
                        SizeF textSize = myGraphics.MeasureString(l_text, this.Font, size, this.format);
                        myGraphics.DrawString(l_text, this.Font, Brushes.Black, i - textSize.Width / 2 + points[4].X, total - l_factor * factor - textSize.Height, this.format);
                    }
                }
                else
                {
                    myGraphics.DrawLine(this.pen, total, (i + points[4].X), (total - l_factor * factor), i + points[4].X);
                    if ((i % number) == 0)
                    {
                        string l_text = (i / scale).ToString(CultureInfo.InvariantCulture);
                        SizeF textSize = myGraphics.MeasureString(l_text, this.Font, size, this.format);
                        // In a vertical ruler the label sits left of the tick end and is centred
                        // vertically on it.
                        myGraphics.DrawString(l_text, this.Font, Brushes.Black, total - l_factor * factor - textSize.Width, i - textSize.Height / 2 + points[4].X, this.format);
                    }
                }
            }
        }

        private void penProps_PropertyChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Walks up the attached control's parents, adding each parent's location, until one shares
        /// this ruler's parent. Example: a control at (5,5) inside a panel at (100,40) that sits
        /// beside the ruler gives (105,45). A null control or parent yields the origin.
        /// </summary>
        private Point GetLocationOffset(Point p, Control cnt)
        {
            if (cnt == null || cnt.Parent == null) return new Point(0, 0);

            if (this.Parent == cnt.Parent) return p;

            return GetLocationOffset(new Point(p.X + cnt.Parent.Location.X, p.Y + cnt.Parent.Location.Y), cnt.Parent);
        }

        private void SetControlDimension()
        {
            if (attachedControl != null)
            {
                // Repeats OnPaint's unit setup so the conversion and the scale and unit used for
                // Dimension are ready before any paint has run.
                Graphics g = this.CreateGraphics();
                switch (rulerType)
                {
                    case RulerTypes.Millimeter:
                        g.PageUnit = GraphicsUnit.Millimeter;
                        g.PageScale = 1.0F * zoomFactor;
                        scale = 10;
                        unit = " Cm.";
                        break;
                    case RulerTypes.Inch:
                        g.PageUnit = GraphicsUnit.Inch;
                        g.PageScale = 1.0F / 12.0F * zoomFactor;
                        scale = 12;
                        unit = "\"";
                        break;
                    case RulerTypes.Pixel:
                        g.PageScale = zoomFactor;
                        scale = 1;
                        unit = " Pixels";
                        break;
                    default:
                        break;
                }

                Point p = GetLocationOffset(attachedControl.Location, attachedControl);

                // The location and size are converted together from page to device units.
                this.cntPoints = new PointF[2] { p, new Point(attachedControl.Size) };
                g.TransformPoints(CoordinateSpace.Page,
                                   CoordinateSpace.Device,
                                   this.cntPoints);

                // Each size is divided by scale and rounded to one decimal. For example, 153
                // millimetres wide gives "Width=15.3 Cm.".
                this.Dimension = string.Format(CultureInfo.InvariantCulture, "Width={0}{2} Height={1}{2}", 
                    Math.Round(this.cntPoints[1].X / scale, 1), 
                    Math.Round(this.cntPoints[1].Y / scale, 1), 
                    this.unit);

                g.Dispose();
            }
        }
    }
}
