using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DALRALIA.Windows.Controls
{
    /// <summary>
    /// Wraps a Pen by reference, so every setter changes the owner's pen itself. PropertyChanged
    /// fires after each write, even when the value is unchanged.
    /// </summary>
    internal class PenProperties
    {
        private Pen thePan;

        public event EventHandler PropertyChanged;

        public Color Color
        {
            get { return thePan.Color; }
            set
            {
                thePan.Color = value;
                OnPropertyChanged(new EventArgs());
            }
        }

        public DashCap DashCap
        {
            get { return thePan.DashCap; }
            set
            {
                thePan.DashCap = value;
                OnPropertyChanged(new EventArgs());
            }
        }

        public DashStyle DashStyle
        {
            get { return thePan.DashStyle; }
            set
            {
                thePan.DashStyle = value;
                OnPropertyChanged(new EventArgs());
            }
        }

        public float Width
        {
            get { return thePan.Width; }
            set
            {
                thePan.Width = value;
                OnPropertyChanged(new EventArgs());
            }
        }

        public float DashOffset
        {
            get { return thePan.DashOffset; }
            set
            {
                thePan.DashOffset = value;
                OnPropertyChanged(new EventArgs());
            }
        }

        public LineCap StartCap
        {
            get { return thePan.StartCap; }
            set
            {
                thePan.StartCap = value;
                OnPropertyChanged(new EventArgs());
            }
        }

        public LineCap EndCap
        {
            get { return thePan.EndCap; }
            set
            {
                thePan.EndCap = value;
                OnPropertyChanged(new EventArgs());
            }
        }

        /// <summary>
        /// The pen is not copied, so it must stay alive and undisposed while this wrapper is in
        /// use.
        /// </summary>
        public PenProperties(Pen p)
        {
            this.thePan = p;
        }

        protected void OnPropertyChanged(EventArgs e)
        {
            // With no subscribers the event is null, and the check avoids a
            // NullReferenceException.
            if (this.PropertyChanged != null) this.PropertyChanged(this, e);
        }
    }
}
