// Stand-in for the Windows Phone platform: the touch events the host passes.
namespace System.Windows.Input
{
    public class GestureEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
    }

    public sealed class ManipulationDelta
    {
        public Point Translation { get; internal set; }
    }

    public sealed class ManipulationCompletedEventArgs : RoutedEventArgs
    {
        internal ManipulationCompletedEventArgs(Point translation)
        {
            TotalManipulation = new ManipulationDelta { Translation = translation };
        }

        public ManipulationDelta TotalManipulation { get; private set; }
    }
}
