/*
 * Animates a snapshot of a process window zooming between its rectangle and the screen working
 * area, drawing straight onto the main form. CalculateFrames splits the move into AnimationRate
 * rectangles whose last one equals the target exactly. Activation draws the bitmap growing frame
 * by frame. Deactivation draws it shrinking and repaints the background over the area each
 * earlier, larger frame left uncovered, then sets the main form's IsVisible to true. Each frame is
 * followed by a FrameDelay sleep, so the calling thread is blocked for the whole animation.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;

namespace TaskFacade
{
    internal class ZoomAnimator : IAnimator
    {
        private static Rectangle[] CalculateFrames(Rectangle initialBounds, Rectangle finalBounds)
        {
            // Per-frame increment for each edge; for example, from (0,0,100,100) to (0,0,200,300)
            // with a rate of 4 the step is (0,0,25,50).
            RectangleF step = new RectangleF((float) (finalBounds.Left - initialBounds.Left) / Program.Settings.AnimationRate, (float) (finalBounds.Top - initialBounds.Top) / Program.Settings.AnimationRate, (float) (finalBounds.Width - initialBounds.Width) / Program.Settings.AnimationRate, (float) (finalBounds.Height - initialBounds.Height) / Program.Settings.AnimationRate);
            Rectangle[] frames = new Rectangle[Program.Settings.AnimationRate];
            RectangleF frame = initialBounds;
            // Fills all but the last slot with rounded interpolated rectangles: in the example
            // above these are 125x150, 150x200 and 175x250.
            for (int i = 0; i < (Program.Settings.AnimationRate - 1); i++)
            {
                frame.X += step.X;
                frame.Y += step.Y;
                frame.Width += step.Width;
                frame.Height += step.Height;
                frames[i] = Rectangle.Round(frame);
            }
            // The final slot is set to the target itself so rounding drift cannot leave the last
            // frame off by a pixel; with a rate of 1 this is the only frame.
            frames[Program.Settings.AnimationRate - 1] = finalBounds;
            return frames;
        }

        public void ProcessActivation(Bitmap processBitmap, Rectangle processRectangle, Bitmap background)
        {
            Rectangle workingArea = Program.SystemParameters.WorkingArea;
            // The working area is in screen coordinates, while the Graphics from the main form
            // draws in client coordinates.
            workingArea.Location = Program.MainForm.PointToClient(workingArea.Location);
            Rectangle[] frames = CalculateFrames(processRectangle, workingArea);
            using (Graphics graphics = Program.MainForm.CreateGraphics())
            {
                using (ImageAttributes attributes = new ImageAttributes())
                {
                    int length = frames.Length;
                    for (int i = 0; i < length; i++)
                    {
                        // Limits drawing to the current frame's rectangle.
                        graphics.SetClip(frames[i]);
                        graphics.DrawImage(processBitmap, frames[i], 0, 0, processBitmap.Width, processBitmap.Height, GraphicsUnit.Pixel, attributes);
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
            workingArea.Location = Program.MainForm.PointToClient(workingArea.Location);
            Rectangle[] frames = CalculateFrames(workingArea, processRectangle);
            using (Graphics graphics = Program.MainForm.CreateGraphics())
            {
                using (ImageAttributes attributes = new ImageAttributes())
                {
                    int length = frames.Length;
                    for (int i = 0; i < length; i++)
                    {
                        graphics.SetClip(frames[i]);
                        graphics.DrawImage(processBitmap, frames[i], 0, 0, processBitmap.Width, processBitmap.Height, GraphicsUnit.Pixel, attributes);
                        // The first frame repaints everything outside it; later frames repaint
                        // only the strip between the previous frame and the current one.
                        Region region = (i == 0) ? (new Region(Screen.PrimaryScreen.Bounds)) : (new Region(frames[i - 1]));
                        // On the last frame nothing is excluded, so the background covers the
                        // whole previous frame, including where the final image was drawn.
                        if (i < (length - 1))
                        {
                            region.Exclude(frames[i]);
                        }
                        graphics.Clip = region;
                        region.Dispose();
                        graphics.DrawImage(background, 0, 0);
                        Thread.Sleep(Program.Settings.FrameDelay);
                    }
                    Program.MainForm.IsVisible = true;
                }
            }
        }
    }
}
