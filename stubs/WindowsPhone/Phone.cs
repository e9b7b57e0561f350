// Stand-in for the Windows Phone platform: launchers print what they were given, the live tile keeps
// its data, the store is a billing stand-in that leaves every product unpaid, the ad banner loads
// nothing, and the application settings are kept in a file of the user store.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Threading.Tasks;
using System.Windows;

namespace Microsoft.Phone.Tasks
{
    public sealed class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }

        public void Show()
        {
            Console.WriteLine("EmailComposeTask: To=" + To + " Subject=" + Subject + " Body=" + Body);
        }
    }

    public sealed class MarketplaceReviewTask
    {
        public void Show()
        {
            Console.WriteLine("MarketplaceReviewTask");
        }
    }

    public sealed class ShareStatusTask
    {
        public string Status { get; set; }

        public void Show()
        {
            Console.WriteLine("ShareStatusTask: Status=" + Status);
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public abstract class ShellTileData
    {
        public string Title { get; set; }
    }

    public class FlipTileData : ShellTileData
    {
        public string BackTitle { get; set; }
        public string BackContent { get; set; }
        public string WideBackContent { get; set; }
        public Uri BackBackgroundImage { get; set; }
        public Uri WideBackBackgroundImage { get; set; }
    }

    public sealed class ShellTile
    {
        static readonly List<ShellTile> activeTiles = new List<ShellTile> { new ShellTile() };

        /// <summary>
        /// The app's primary tile.
        /// </summary>
        public static IEnumerable<ShellTile> ActiveTiles { get { return activeTiles; } }

        /// <summary>
        /// What the last Update gave the tile.
        /// </summary>
        public ShellTileData Data { get; private set; }

        public void Update(ShellTileData data)
        {
            Data = data;
        }
    }
}

namespace Windows.ApplicationModel.Store
{
    public sealed class ProductLicense
    {
        public string ProductId { get; internal set; }

        /// <summary>
        /// Never set by the store stand-in: only a test's own call may make a product owned.
        /// </summary>
        public bool IsActive { get; internal set; }
    }

    public sealed class LicenseInformation
    {
        internal LicenseInformation()
        {
            ProductLicenses = new Dictionary<string, ProductLicense> { { "RemoveAds", new ProductLicense { ProductId = "RemoveAds" } } };
        }

        public IReadOnlyDictionary<string, ProductLicense> ProductLicenses { get; private set; }
    }

    public static class CurrentApp
    {
        static readonly LicenseInformation licenseInformation = new LicenseInformation();

        public static LicenseInformation LicenseInformation { get { return licenseInformation; } }

        /// <summary>
        /// Prints the request; no payment is made, so the product stays unpaid.
        /// </summary>
        public static Task<string> RequestProductPurchaseAsync(string productId, bool includeReceipt)
        {
            Console.WriteLine("RequestProductPurchaseAsync: " + productId + " (not paid)");
            return Task.FromResult("");
        }
    }
}

namespace GoogleAds
{
    public enum AdFormats { Banner, SmartBanner }

    public class AdRequest { }

    public class AdView : FrameworkElement
    {
        public AdFormats Format { get; set; }
        public string AdUnitID { get; set; }

        public void LoadAd(AdRequest request) { }
    }
}

namespace System.IO.IsolatedStorage
{
    /// <summary>
    /// Strings, ints and bools kept in a file of the user store, read on first use and written by
    /// Save; each reads back as the type it was stored with.
    /// </summary>
    public sealed class IsolatedStorageSettings
    {
        const string FileName = "ApplicationSettings";
        static IsolatedStorageSettings applicationSettings;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (applicationSettings == null)
                {
                    applicationSettings = new IsolatedStorageSettings();
                    applicationSettings.Read();
                }
                return applicationSettings;
            }
        }

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public bool Contains(string key)
        {
            return values.ContainsKey(key);
        }

        public bool Remove(string key)
        {
            return values.Remove(key);
        }

        void Read()
        {
            IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            if (!store.FileExists(FileName))
                return;
            using (var reader = new BinaryReader(new IsolatedStorageFileStream(FileName, FileMode.Open, store)))
                while (reader.BaseStream.Position < reader.BaseStream.Length)
                {
                    string key = reader.ReadString();
                    switch (reader.ReadChar())
                    {
                        case 'i': values[key] = reader.ReadInt32(); break;
                        case 'b': values[key] = reader.ReadBoolean(); break;
                        default: values[key] = reader.ReadString(); break;
                    }
                }
        }

        public void Save()
        {
            IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            using (var writer = new BinaryWriter(new IsolatedStorageFileStream(FileName, FileMode.Create, store)))
                foreach (KeyValuePair<string, object> pair in values)
                {
                    writer.Write(pair.Key);
                    if (pair.Value is int)
                    {
                        writer.Write('i');
                        writer.Write((int)pair.Value);
                    }
                    else if (pair.Value is bool)
                    {
                        writer.Write('b');
                        writer.Write((bool)pair.Value);
                    }
                    else
                    {
                        writer.Write('s');
                        writer.Write((string)pair.Value);
                    }
                }
        }
    }
}
