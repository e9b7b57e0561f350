/*
 * Builds tile scale effects into one storyboard that Play starts all at once. Add queues a "bump":
 * the tile grows to 1.1 and back. AddAsShow queues a fade-in: after a short delay, scale and
 * opacity rise from 0.8 to 1. Both methods give the tile a new ScaleTransform centred on its
 * middle, replacing any earlier RenderTransform. Complete is raised when the storyboard ends or
 * when Begin throws. There is no stop or finish method, so playback always runs to its end.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Media;
using TileControlS;

namespace G2048S.Class
{
    /// <summary>
    /// выполняет анимацию масштабирования Tile.
    /// </summary>
    public class ScaleAnimationHelper
    {

        public delegate void CompleteEventHandler(EventArgs e);
        public event CompleteEventHandler Complete;

        /// <summary>
        /// количество воспроизводимых анимаций.
        /// </summary>
        public int Count { get { return sb.Children.Count; } }

        /// <summary>
        /// Shared by every Add and AddAsShow call, so all queued tiles animate in parallel with a
        /// single Complete.
        /// </summary>
        Storyboard sb;
        TimeSpan boomT;

        TimeSpan showT1;
        TimeSpan showT2;

        public ScaleAnimationHelper()
        {
            sb = new Storyboard();
            sb.Completed += OnSbCompleted;
            // Half of the bump: with AutoReverse, 90 ms up plus 90 ms back gives 180 ms in total.
            boomT = TimeSpan.FromMilliseconds(90);
            // showT1 is the delay before the fade-in starts and showT2 its length, so a shown tile
            // settles after 150 ms.
            showT1 = TimeSpan.FromMilliseconds(30);
            showT2 = TimeSpan.FromMilliseconds(120);
        }

        /// <summary>
        /// Добавляет объект для анимации
        /// </summary>
        /// <param name="obj"></param>
        public void Add(Tile obj)
        {
            
            // The centre is half of the tile's Width and Height, so scaling grows from the middle
            // rather than the top-left corner.
            ScaleTransform inner = new ScaleTransform();
            inner.CenterX = obj.Width / 2;
            inner.CenterY = obj.Height / 2;
            obj.RenderTransform = inner;
            DoubleAnimation targetX = new DoubleAnimation();
            DoubleAnimation targetY = new DoubleAnimation();
            
            sb.Children.Add(targetX);
            sb.Children.Add(targetY);
            Storyboard.SetTarget(targetX, inner);
            Storyboard.SetTarget(targetY, inner);

            Storyboard.SetTargetProperty(targetX, new PropertyPath("(ScaleTransform.ScaleX)"));
            Storyboard.SetTargetProperty(targetY, new PropertyPath("(ScaleTransform.ScaleY)"));

            targetX.Duration = new Duration(boomT);
            targetY.Duration = new Duration(boomT);
            targetX.AutoReverse = true;
            targetY.AutoReverse = true;
            // No From is set, so the bump starts from the transform's current value, which is 1
            // for the freshly created transform.
            targetX.To = 1.1;
            targetY.To = 1.1;
        }

        public void AddAsShow(Tile obj)
        {

            ScaleTransform inner = new ScaleTransform();
            inner.CenterX = obj.Width / 2;
            inner.CenterY = obj.Height / 2;
            obj.RenderTransform = inner;
            DoubleAnimation targetX = new DoubleAnimation();
            DoubleAnimation targetY = new DoubleAnimation();
            DoubleAnimation targetOpacity = new DoubleAnimation();

            sb.Children.Add(targetX);
            sb.Children.Add(targetY);
            sb.Children.Add(targetOpacity);

            // Scale animations target the new transform, while opacity targets the tile itself.
            Storyboard.SetTarget(targetX, inner);
            Storyboard.SetTarget(targetY, inner);
            Storyboard.SetTarget(targetOpacity, obj);

            Storyboard.SetTargetProperty(targetX, new PropertyPath("(ScaleTransform.ScaleX)"));
            Storyboard.SetTargetProperty(targetY, new PropertyPath("(ScaleTransform.ScaleY)"));
            Storyboard.SetTargetProperty(targetOpacity, new PropertyPath("(Opacity)"));

            // The same BeginTime on all three animations keeps the scale and fade in step.
            targetX.BeginTime = showT1;
            targetY.BeginTime = showT1;
            targetOpacity.BeginTime = showT1;

            targetX.Duration = new Duration(showT2);
            targetY.Duration = new Duration(showT2);
            targetOpacity.Duration = new Duration(showT2);

            // Opacity uses the same 0.8 to 1 range as the scale. The default HoldEnd fill keeps
            // all three at 1 once the animation ends.
            targetX.From = 0.8;
            targetY.From = 0.8;
            targetOpacity.From = 0.8;
            targetX.To = 1;
            targetY.To = 1;
            targetOpacity.To = 1;
        }

        public void Play()
        {
            try
            {
                sb.Begin();
            }
            catch { if (Complete != null) Complete(new EventArgs()); }
        }

        private void OnSbCompleted(object sender, EventArgs e)
        {
            if (Complete != null) Complete(new EventArgs());
        }
        
    }
}
