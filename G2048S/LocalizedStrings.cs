/*
 * Exposes one static AppResources instance, shared by every LocalizedStrings object, through an
 * instance property that bindings can read.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using G2048S.Resources;

namespace G2048S
{
    public class LocalizedStrings
    {
        private static AppResources _localizedResources = new AppResources();

        public AppResources LocalizedResources { get { return _localizedResources; } }
    }
}
