using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Utility;
using Xunit;

namespace Melvivex.Tests
{
    public class WindowHelperTests
    {
        /// <summary>
        /// A 4x2 picture: white (the colour of the top-left pixel, taken as transparent) with a red
        /// block in columns 1-2.
        /// </summary>
        private static Bitmap NewShape()
        {
            Bitmap bitmap = new Bitmap(4, 2);
            for (int x = 0; x < 4; x++)
            {
                for (int y = 0; y < 2; y++)
                {
                    bitmap.SetPixel(x, y, (x == 1 || x == 2) ? Color.Red : Color.White);
                }
            }
            return bitmap;
        }

        /// <summary>
        /// FormCustomize puts a form into a panel as a borderless child filling it, centres a
        /// window in the screen's working area, and makes a layered form from a picture file (the
        /// Windows API calls going to the stand-in).
        /// </summary>
        [Fact]
        public void FormCustomizeEmbedsCentresAndLayersForms()
        {
            using (Form owner = new Form())
            using (Form child = new Form())
            using (Form centred = new Form())
            using (Form layered = new Form())
            {
                Panel panel = new Panel();
                panel.Size = new Size(200, 100);
                owner.Controls.Add(panel);
                owner.Show();
                FormCustomize.EmbeddedForm(panel, child);
                Assert.Same(panel, child.Parent);
                Assert.False(child.TopLevel);
                Assert.Equal(FormBorderStyle.None, child.FormBorderStyle);
                Assert.Equal(panel.ClientSize, child.Size);
                Assert.True(child.Visible);

                centred.StartPosition = FormStartPosition.Manual;
                centred.Size = new Size(400, 300);
                FormCustomize.SetFormPosition(centred);
                Rectangle area = Screen.PrimaryScreen.WorkingArea;
                Assert.Equal(new Point(area.Width / 2 - 200, area.Height / 2 - 150), centred.Location);

                string path = Path.Combine(TestFiles.NewFolder(), "shape.png");
                using (Bitmap shape = NewShape())
                {
                    shape.Save(path);
                }
                FormCustomize.SetupTransparentForm(layered, path, Color.White);
                Assert.Equal(new Size(4, 2), layered.ClientSize);
                Assert.Equal(Color.White, layered.TransparencyKey);
                Assert.Equal(FormBorderStyle.None, layered.FormBorderStyle);
                Assert.True(LayeredWindow.UpdateFormDisplay(layered, layered.BackgroundImage, 128));
                CreateParams create_params = new CreateParams();
                Assert.True(LayeredWindow.SetCreateParams(ref create_params));
                Assert.Equal(0x00080000, create_params.ExStyle & 0x00080000);   // WS_EX_LAYERED
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void BitmapRegionLeavesTheTransparentPixelsOut(bool form)
        {
            using (Bitmap shape = NewShape())
            using (Control control = form ? (Control)new Form() : new Button())
            {
                BitmapRegion.CreateControlRegion(control, shape);
                Assert.True(control.Region.IsVisible(1, 0));
                Assert.True(control.Region.IsVisible(2, 1));
                Assert.False(control.Region.IsVisible(0, 0));
                Assert.False(control.Region.IsVisible(3, 1));
            }
        }

        /// <summary>
        /// The manager shows the bar over the programming window along the top of the screen and
        /// closes it when switched off; the hook and the software keyboard call the Windows API
        /// stand-in (no keyboard window is found, so nothing is closed).
        /// </summary>
        [Fact]
        public void TransparentBarOpensAndClosesWithItsManager()
        {
            using (TransparentManager manager = new TransparentManager())
            {
                manager.TargetName = "Scratch 2.exe";
                Assert.True(manager.Start(TransparentManager.FormType.Normal));
                frmTransparent bar = Application.OpenForms.OfType<frmTransparent>().Single();
                Assert.True(bar.Visible);
                Assert.Equal(new Rectangle(0, 0, Screen.PrimaryScreen.WorkingArea.Width, 51), bar.Bounds);
                manager.Enabled = false;
                Assert.Empty(Application.OpenForms.OfType<frmTransparent>());
                // A late activation message after the bar closed does nothing.
                manager.TransparentFormShow(true);
                manager.TransparentFormShow(false);
            }

            HookMethods hooks = new HookMethods();
            Assert.True(hooks.Hook(System.IntPtr.Zero));
            hooks.Unhook();
            SoftwareKeyboardUtil.Instance.Close();
        }
    }
}
