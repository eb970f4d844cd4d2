// Stand-in for the macOS SDK's Foundation, CoreGraphics, CoreAnimation and ObjCRuntime namespaces
// (Xamarin.Mac), which no registry serves here: only the members the 004 part calls.
using System;
using System.Collections.Generic;

namespace Foundation
{
    public class NSObject
    {
    }

    public class NSString : NSObject
    {
        private readonly string value;

        public NSString( string _value ) { value = _value; }

        public override string ToString() { return value; }
    }

    public class NSUrl : NSObject
    {
        public NSUrl( string _address ) { AbsoluteString = new Uri( _address, UriKind.Absolute ).AbsoluteUri; }

        public string AbsoluteString { get; }

        public override string ToString() { return AbsoluteString; }
    }

    /// <summary>
    /// The main bundle's info dictionary is empty until the host fills it.
    /// </summary>
    public class NSBundle : NSObject
    {
        public static NSBundle MainBundle { get; } = new NSBundle();

        public Dictionary<string, NSObject> InfoDictionary { get; } = new Dictionary<string, NSObject>();

        /// <summary>
        /// In this stub this gives the app's base directory, where Xamarin.Mac's BundlePath gives
        /// the path of the .app bundle.
        /// </summary>
        public string BundlePath { get { return AppContext.BaseDirectory; } }

        public NSObject ObjectForInfoDictionary( string _key )
        {
            return InfoDictionary.TryGetValue( _key, out NSObject value ) ? value : null;
        }
    }

    public struct NSOperatingSystemVersion
    {
        public NSOperatingSystemVersion( nint _major, nint _minor, nint _patch ) { Major = _major; Minor = _minor; PatchVersion = _patch; }

        public nint Major, Minor, PatchVersion;
    }

    public class NSProcessInfo : NSObject
    {
        public static NSProcessInfo ProcessInfo { get; } = new NSProcessInfo();

        /// <summary>
        /// Compares against Environment.OSVersion, the version of whatever OS runs the process,
        /// where the real call checks the macOS version.
        /// </summary>
        public bool IsOperatingSystemAtLeastVersion( NSOperatingSystemVersion _version )
        {
            return Environment.OSVersion.Version >= new Version( (int)_version.Major, (int)_version.Minor, (int)_version.PatchVersion );
        }
    }
}

namespace CoreGraphics
{
    public class CGColor
    {
    }

    public struct CGSize
    {
        public CGSize( nfloat _width, nfloat _height ) { Width = _width; Height = _height; }

        public nfloat Width, Height;
    }

    public struct CGRect
    {
        public CGRect( nfloat _x, nfloat _y, nfloat _width, nfloat _height ) { X = _x; Y = _y; Width = _width; Height = _height; }

        public nfloat X, Y, Width, Height;
    }
}

namespace CoreAnimation
{
    public class CALayer
    {
        public CoreGraphics.CGColor BackgroundColor { get; set; }
        public CoreGraphics.CGColor BorderColor { get; set; }
        public nfloat BorderWidth { get; set; }
    }
}

namespace ObjCRuntime
{
    public class Selector
    {
    }
}
