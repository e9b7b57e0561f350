// Stand-in for the Windows Phone platform: storyboards. The renderer's clock is not rebuilt: Begin
// applies each animation's end value at once and raises Completed; Stop leaves values as they are.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;

namespace System.Windows.Media.Animation
{
    public enum EasingMode { EaseOut, EaseIn, EaseInOut }

    public interface IEasingFunction { }

    public class EasingFunctionBase : DependencyObject, IEasingFunction
    {
        public EasingMode EasingMode { get; set; }
    }

    public class PowerEase : EasingFunctionBase
    {
        public double Power { get; set; }
    }

    public class Timeline : DependencyObject
    {
        internal DependencyObject Target;
        internal string TargetName;
        internal PropertyPath TargetProperty;

        public Duration Duration { get; set; }
        public TimeSpan? BeginTime { get; set; }
        public bool AutoReverse { get; set; }
        public event EventHandler Completed;

        /// <summary>
        /// The value the animation leaves on its target, from the value the target holds now.
        /// </summary>
        internal virtual object EndValue(object current)
        {
            return current;
        }

        /// <summary>
        /// "(Owner.Prop)" goes through Owner.SetProp where the owner has it, else through the
        /// target's property of that name.
        /// </summary>
        internal virtual void Apply()
        {
            string[] parts = TargetProperty.Path.Trim('(', ')').Split('.');
            string name = parts[parts.Length - 1];
            Type owner = parts.Length > 1 ? typeof(Timeline).Assembly.GetTypes().FirstOrDefault(t => t.Name == parts[0]) : null;
            MethodInfo set = owner == null ? null : owner.GetMethod("Set" + name, BindingFlags.Public | BindingFlags.Static);
            if (set != null)
            {
                object current = owner.GetMethod("Get" + name).Invoke(null, new object[] { Target });
                set.Invoke(null, new[] { Target, Xaml.Convert(EndValue(current), set.GetParameters()[1].ParameterType) });
                return;
            }
            PropertyInfo property = Xaml.FindProperty(Target.GetType(), name);
            property.SetValue(Target, Xaml.Convert(EndValue(property.GetValue(Target)), property.PropertyType));
        }

        internal void RaiseCompleted()
        {
            if (Completed != null)
                Completed(this, EventArgs.Empty);
        }
    }

    public class TimelineCollection : List<Timeline> { }

    [ContentProperty("Children")]
    public class Storyboard : Timeline
    {
        public Storyboard()
        {
            Children = new TimelineCollection();
        }

        public TimelineCollection Children { get; private set; }

        public static void SetTarget(Timeline timeline, DependencyObject target) { timeline.Target = target; }
        /// <summary>
        /// Apply reads only Target, which SetTarget fills; a timeline given only a TargetName keeps
        /// that name unused here and is not resolved. On the phone, the name is looked up in the
        /// storyboard's name scope.
        /// </summary>
        public static void SetTargetName(Timeline element, string name) { element.TargetName = name; }
        public static void SetTargetProperty(Timeline element, PropertyPath path) { element.TargetProperty = path; }

        public void Begin()
        {
            foreach (Timeline child in Children)
                child.Apply();
            // Completed is raised once, before Begin returns, and only on the storyboard; the
            // child timelines never raise their own. On the phone, Completed comes later on the UI
            // thread, once the duration has run, and each child timeline raises Completed as well.
            RaiseCompleted();
        }

        public void Stop() { }
    }

    public class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        public double? To { get; set; }
        public IEasingFunction EasingFunction { get; set; }

        /// <summary>
        /// Ends at To; with AutoReverse, back at the value it started from.
        /// </summary>
        internal override object EndValue(object current)
        {
            if (AutoReverse)
                return From ?? current;
            return To ?? From ?? current;
        }
    }

    public class ObjectKeyFrame : DependencyObject
    {
        public object Value { get; set; }
    }

    public class DiscreteObjectKeyFrame : ObjectKeyFrame { }

    public class ObjectKeyFrameCollection : List<ObjectKeyFrame> { }

    [ContentProperty("KeyFrames")]
    public class ObjectAnimationUsingKeyFrames : Timeline
    {
        public ObjectAnimationUsingKeyFrames()
        {
            KeyFrames = new ObjectKeyFrameCollection();
        }

        public ObjectKeyFrameCollection KeyFrames { get; private set; }

        /// <summary>
        /// Ends at its last key frame's value.
        /// </summary>
        internal override object EndValue(object current)
        {
            return KeyFrames.Count == 0 ? current : KeyFrames[KeyFrames.Count - 1].Value;
        }
    }
}

namespace System.Windows
{
    public class PropertyPath
    {
        public PropertyPath(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan)
        {
            TimeSpan = timeSpan;
        }

        public TimeSpan TimeSpan { get; private set; }
    }
}
