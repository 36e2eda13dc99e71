// Stand-in for GMap.NET's core types (the library is not served here): a point, the enums and
// delegates FendaNor names, and a directions lookup that has no route service to ask.
namespace GMap.NET
{
    public struct PointLatLng
    {
        public PointLatLng(double lat, double lng) { Lat = lat; Lng = lng; }
        public double Lat { get; set; }
        public double Lng { get; set; }
    }

    public enum AccessMode { ServerOnly, ServerAndCache, CacheOnly }

    public enum MouseWheelZoomType { MousePositionAndCenter, MousePositionWithoutCenter, ViewCenter }

    public enum LanguageType { English, ChineseSimplified }

    public delegate void MapZoomChanged();

    public delegate void PositionChanged(PointLatLng point);

    /// <summary>A route between two points; the stand-in never has one (no route service).</summary>
    public class GDirections
    {
        public string StartAddress { get; set; }
    }

    /// <summary>Tile and cache settings of a map control.</summary>
    public class GMaps
    {
        public AccessMode Mode { get; set; } = AccessMode.ServerAndCache;
    }
}

namespace GMap.NET.MapProviders
{
    public abstract class GMapProvider
    {
        public static LanguageType Language { get; set; } = LanguageType.English;

        /// <summary>No route service can be reached here: the answer is always no route.</summary>
        public void GetDirections(out GDirections direction, PointLatLng start, PointLatLng end, bool avoidHighways, bool avoidTolls, bool walkingMode, bool sensor, bool metric)
        {
            direction = null;
        }
    }

    public class GoogleMapProvider : GMapProvider
    {
        public static readonly GoogleMapProvider Instance = new GoogleMapProvider();
    }

    public class GoogleChinaMapProvider : GMapProvider
    {
        public static readonly GoogleChinaMapProvider Instance = new GoogleChinaMapProvider();
    }

    /// <summary>Short names View/SolnorixDataView.xaml.cs uses for the two providers.</summary>
    public static class GoogleMap
    {
        public static GoogleMapProvider Instance { get { return GoogleMapProvider.Instance; } }
    }

    public static class GoogleChinaMap
    {
        public static GoogleChinaMapProvider Instance { get { return GoogleChinaMapProvider.Instance; } }
    }

    public static class GMapProviders
    {
        public static readonly GMapProvider GoogleMap = GoogleMapProvider.Instance;
        public static readonly GMapProvider GoogleChinaMap = GoogleChinaMapProvider.Instance;
    }
}
