using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace DALRALIA.Windows.Controls.Tests
{
    public class RulerControlTests
    {
        [Fact]
        public void VerticalCollapsesTheCrossAxisAndKeepsTheLength()
        {
            using (Form form = new Form())
            {
                RulerControl ruler = new RulerControl();
                form.Controls.Add(ruler);
                ruler.Size = new Size(300, 40);

                ruler.Horizontal = false;
                Assert.Equal(new Size(ruler.MinimumSize.Width, 40), ruler.Size);

                ruler.Size = new Size(40, 300);
                ruler.Horizontal = true;
                Assert.Equal(new Size(40, ruler.MinimumSize.Height), ruler.Size);
            }
        }
    }
}
