/*
 * Wraps a caller-supplied GDI+ Pen so that changing any of its drawing attributes raises
 * PropertyChanged. Getters read the pen directly and setters write it, then notify. RulerControl
 * builds one around its own pen and repaints whenever the event fires.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DALRALIA.Windows.Controls
{
    internal class PenProperties
    {
        /// <summary>
        /// Held by reference. Edits made here change the same Pen object the owner draws with, and
        /// this class never disposes it.
        /// </summary>
        private Pen thePen;

        public event EventHandler PropertyChanged;

        public Color Color
        {
            get { return thePen.Color; }
            set
            {
                // All seven setters follow this order: write the pen first, then notify. A handler
                // reading the property therefore already sees the new value.
                thePen.Color = value;
                OnPropertyChanged(new EventArgs());
            }
        }

        public DashCap DashCap
        {
            get { return thePen.DashCap; }
            set
            {
                thePen.DashCap = value;
                OnPropertyChanged(new EventArgs());
            }
        }

        public DashStyle DashStyle
        {
            get { return thePen.DashStyle; }
            set
            {
                thePen.DashStyle = value;
                OnPropertyChanged(new EventArgs());
            }
        }

        public float Width
        {
            get { return thePen.Width; }
            set
            {
                thePen.Width = value;
                OnPropertyChanged(new EventArgs());
            }
        }

        public float DashOffset
        {
            get { return thePen.DashOffset; }
            set
            {
                thePen.DashOffset = value;
                OnPropertyChanged(new EventArgs());
            }
        }

        public LineCap StartCap
        {
            get { return thePen.StartCap; }
            set
            {
                thePen.StartCap = value;
                OnPropertyChanged(new EventArgs());
            }
        }

        public LineCap EndCap
        {
            get { return thePen.EndCap; }
            set
            {
                thePen.EndCap = value;
                OnPropertyChanged(new EventArgs());
            }
        }

        /// <summary>
        /// The pen is stored as given, and every accessor dereferences it, so it must be non-null
        /// before any property is used.
        /// </summary>
        public PenProperties(Pen p)
        {
            this.thePen = p;
        }

        /// <summary>
        /// Invoked after each setter. When nobody has subscribed, the null check skips the call,
        /// and the change still reaches the pen.
        /// </summary>
        protected void OnPropertyChanged(EventArgs e)
        {
            if (this.PropertyChanged != null) this.PropertyChanged(this, e);
        }
    }
}
