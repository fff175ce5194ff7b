using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;

namespace TaskFacade
{
    /// <summary>
    /// Draws a process bitmap zooming between its own rectangle and the working area on the main
    /// form.
    /// </summary>
    internal class ZoomAnimator : IAnimator
    {
        /// <summary>
        /// Interpolates linearly over AnimationRate frames. The last frame is set to finalBounds
        /// exactly so rounding drift cannot leave it off target. For example, moving Left from 0 to
        /// 100 at rate 4 gives 25, 50, 75, 100. With an AnimationRate of 0, the array is empty and
        /// indexing the last frame throws.
        /// </summary>
        private static Rectangle[] CalculateFrames(Rectangle initialBounds, Rectangle finalBounds)
        {
            RectangleF tf = new RectangleF(((float) (finalBounds.Left - initialBounds.Left)) / ((float) Program.Settings.AnimationRate), ((float) (finalBounds.Top - initialBounds.Top)) / ((float) Program.Settings.AnimationRate), ((float) (finalBounds.Width - initialBounds.Width)) / ((float) Program.Settings.AnimationRate), ((float) (finalBounds.Height - initialBounds.Height)) / ((float) Program.Settings.AnimationRate));
            Rectangle[] rectangleArray = new Rectangle[Program.Settings.AnimationRate];
            RectangleF tf2 = (RectangleF) initialBounds;
            for (int i = 0; i < (Program.Settings.AnimationRate - 1); i++)
            {
                tf2.X += tf.X;
                tf2.Y += tf.Y;
                tf2.Width += tf.Width;
                tf2.Height += tf.Height;
                rectangleArray[i] = Rectangle.Round(tf2);
            }
            rectangleArray[Program.Settings.AnimationRate - 1] = finalBounds;
            return rectangleArray;
        }

        public void ProcessActivation(Bitmap processBitmap, Rectangle processRectangle, Bitmap background)
        {
            Rectangle workingArea = Program.SystemParameters.WorkingArea;
            // The working area is in screen coordinates, but the frames are drawn on the main
            // form's client area.
            Point point = Program.MainForm.PointToClient(workingArea.Location);
            workingArea.Location = point;
            Rectangle[] rectangleArray = CalculateFrames(processRectangle, workingArea);
            using (Graphics graphics = Program.MainForm.CreateGraphics())
            {
                using (ImageAttributes attributes = new ImageAttributes())
                {
                    int length = rectangleArray.GetLength(0);
                    for (int i = 0; i < length; i++)
                    {
                        graphics.SetClip(rectangleArray[i]);
                        graphics.DrawImage(processBitmap, rectangleArray[i], 0, 0, processBitmap.Width, processBitmap.Height, GraphicsUnit.Pixel, attributes);
                        if (i < length)
                        {
                            Thread.Sleep(Program.Settings.FrameDelay);
                        }
                    }
                }
            }
        }

        public void ProcessDeactivation(Bitmap processBitmap, Rectangle processRectangle, Bitmap background)
        {
            Rectangle workingArea = Program.SystemParameters.WorkingArea;
            Point point = Program.MainForm.PointToClient(workingArea.Location);
            workingArea.Location = point;
            Rectangle[] rectangleArray = CalculateFrames(workingArea, processRectangle);
            using (Graphics graphics = Program.MainForm.CreateGraphics())
            {
                using (ImageAttributes attributes = new ImageAttributes())
                {
                    int length = rectangleArray.GetLength(0);
                    for (int i = 0; i < length; i++)
                    {
                        graphics.SetClip(rectangleArray[i]);
                        graphics.DrawImage(processBitmap, rectangleArray[i], 0, 0, processBitmap.Width, processBitmap.Height, GraphicsUnit.Pixel, attributes);
                        // The background is repainted over the area the previous frame covered, or
                        // the whole screen on the first frame. The current frame is excluded,
                        // which erases the trail of the shrinking image.
                        Region region = (i == 0) ? (new Region(Screen.PrimaryScreen.Bounds)) : (new Region(rectangleArray[i - 1]));
                        // On the last frame nothing is excluded, so the background also covers the
                        // final rectangle and removes the bitmap completely.
                        if (i < (length - 1))
                        {
                            region.Exclude(rectangleArray[i]);
                        }
                        graphics.Clip = region;
                        region.Dispose();
                        graphics.DrawImage(background, 0, 0);
                        Thread.Sleep(Program.Settings.FrameDelay);
                    }
                    // Set only after the animation has finished uncovering the form.
                    Program.MainForm.IsVisible = true;
                }
            }
        }
    }
}
