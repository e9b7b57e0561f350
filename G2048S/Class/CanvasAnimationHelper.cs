/*
 * Slides UI elements along one canvas axis with a single storyboard. Get builds a fresh instance
 * for the chosen axis and stores it as the static current one. Callers then call Add once per
 * element with its offset, subscribe to Complete, and call Play. Dispose forces the current
 * instance to its end state: if playback is still running, the storyboard is stopped and each
 * element is set to its recorded target coordinate. Complete fires when the storyboard ends
 * naturally, when Begin throws, or after such a forced finish.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace G2048S.Class
{
    /// <summary>
    /// выполняет анимацию смещения UIElement-ов.
    /// </summary>
    public class CanvasAnimationHelper
    {
        /// <summary>
        /// Текущий экземпляр
        /// </summary>
        public static CanvasAnimationHelper Get(bool vertical)
        {
            // Every call replaces the static reference, so Dispose acts only on the instance
            // returned last.
            current = new CanvasAnimationHelper();
            current.vertical = vertical;
            return current;
        }
        static CanvasAnimationHelper current;
        /// <summary>
        /// прерывает выполнение анимации.
        /// </summary>
        public static void Dispose()
        {
            if (current != null)
                current.Finish();
            current = null;
        }

        public delegate void CompleteEventHandler(EventArgs e);
        public event CompleteEventHandler Complete;

        /// <summary>
        /// One DoubleAnimation is added per Add call, so this equals the number of elements queued.
        /// </summary>
        public int Count { get { return sb.Children.Count; } }
        Storyboard sb;
        Duration time;
        /// <summary>
        /// Maps each element to its final coordinate for Finish. An element can be added only once
        /// per instance, because a second Add throws ArgumentException here.
        /// </summary>
        Dictionary<UIElement, int> items;

        /// <summary>
        /// Stays true while nothing is playing, so Finish does nothing after the storyboard has
        /// already ended or before Play.
        /// </summary>
        bool completed;
        bool vertical;

        private CanvasAnimationHelper()
        {
            sb = new Storyboard();
            sb.Completed += OnSbCompleted;
            time = new Duration(TimeSpan.FromMilliseconds(115));
            items = new Dictionary<UIElement, int>();
            completed = true;
            vertical = false;
        }

        /// <summary>
        /// Добавляет объект
        /// </summary>
        /// <param name="obj">Смещаемый объект</param>
        /// <param name="delta">Величина смещения</param>
        public void Add(UIElement obj, int delta)
        {
            int val = 0;
            DoubleAnimation target = new DoubleAnimation();
            PowerEase easing = new PowerEase();
            easing.EasingMode = EasingMode.EaseOut;
            easing.Power = 1.25;
            sb.Children.Add(target);
            Storyboard.SetTarget(target, obj);
            if (vertical)
            {
                Storyboard.SetTargetProperty(target, new PropertyPath("(Canvas.Top)"));
                // The start position is truncated to int before the offset is applied. For
                // example, Left 220.6 with delta -110 gives To = 110.
                val = (int)Canvas.GetTop(obj);
            }
            else
            {
                Storyboard.SetTargetProperty(target, new PropertyPath("(Canvas.Left)"));
                val = (int)Canvas.GetLeft(obj);
            }
            target.To = val + delta;
            target.EasingFunction = easing;
            target.Duration = time;
            items.Add(obj, val + delta);
        }

        /// <summary>
        /// Запускает анимацию.
        /// </summary>
        public void Play()
        {
            try
            {
                // Cleared before Begin so that a Dispose arriving mid-animation still snaps the
                // elements to their end positions.
                completed = false;
                sb.Begin();
            }
            catch
            {
                // If Begin throws, Complete is still raised so the code waiting for it continues.
                completed = true;
                if (Complete != null)
                    Complete(new EventArgs());
            }
        }

        /// <summary>
        /// завершает анимацию, устанавливая значения в конечные.
        /// </summary>
        private void Finish()
        {
            if (completed)
                return;
            try
            {
                // Stopping releases the animated values, so each element is then set explicitly to
                // its target from items.
                sb.Stop();
                foreach (UIElement obj in items.Keys)
                {
                    if (vertical)
                        Canvas.SetTop(obj, items[obj]);
                    else
                        Canvas.SetLeft(obj, items[obj]);
                }
            }
            catch { return; }
            finally
            {
                // Runs even when the catch returns, so Complete is raised on a forced finish
                // whether or not setting positions succeeded.
                if (Complete != null)
                    Complete(new EventArgs());
            }
        }

        private void OnSbCompleted(object sender, EventArgs e)
        {
            completed = true;
            if (Complete != null)
                Complete(new EventArgs());
        }
    }
}
