// Stand-in for Google Maps (Android.Gms.Maps, .Model): a map that records what the app draws on it and raises the clicks and drags the host asks for.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.StandIn;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class GoogleMapOptions : Java.Lang.Object
    {
        public int MapType { get; private set; } = GoogleMap.MapTypeNormal;

        /// <summary>
        /// Both settings are dropped here, while Google Maps shows or hides the compass and zoom
        /// controls by them.
        /// </summary>
        public GoogleMapOptions InvokeCompassEnabled(bool enabled) => this;
        public GoogleMapOptions InvokeZoomControlsEnabled(bool enabled) => this;
        public GoogleMapOptions InvokeMapType(int mapType) { MapType = mapType; return this; }
    }

    public class UiSettings : Java.Lang.Object
    {
        public bool ScrollGesturesEnabled { get; set; } = true;
        public bool TiltGesturesEnabled { get; set; } = true;
        public bool ZoomGesturesEnabled { get; set; } = true;
    }

    public class CameraUpdate : Java.Lang.Object
    {
        internal readonly Func<CameraPosition, CameraPosition> Apply;

        internal CameraUpdate(Func<CameraPosition, CameraPosition> apply) { Apply = apply; }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewCameraPosition(CameraPosition position) => new CameraUpdate(c => position);

        public static CameraUpdate NewLatLng(LatLng target) => new CameraUpdate(c => new CameraPosition(target, c.Zoom, c.Tilt, c.Bearing));

        public static CameraUpdate NewLatLngZoom(LatLng target, float zoom) => new CameraUpdate(c => new CameraPosition(target, zoom, c.Tilt, c.Bearing));

        /// <summary>Centres the bounds and takes the largest zoom that shows them inside the padding.</summary>
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding) => new CameraUpdate(c =>
        {
            var ne = Projection.World(bounds.Northeast);
            var sw = Projection.World(bounds.Southwest);
            double width = Math.Max(ne.x - sw.x, 1e-9), height = Math.Max(sw.y - ne.y, 1e-9);
            double zoom = Math.Log2(Math.Min((Projection.Width - 2 * padding) / width, (Projection.Height - 2 * padding) / height) / 256);
            return new CameraPosition(Projection.FromWorld((ne.x + sw.x) / 2, (ne.y + sw.y) / 2), (float)Math.Clamp(zoom, 2, 21), 0, 0);
        });
    }

    /// <summary>Web Mercator between the map's points and a 1080×1920 view around the camera.</summary>
    public class Projection : Java.Lang.Object
    {
        /// <summary>
        /// The view is always 1080 by 1920 pixels here, whatever the screen, so screen points
        /// differ from a real device's.
        /// </summary>
        internal const double Width = 1080, Height = 1920;
        readonly CameraPosition camera;

        internal Projection(CameraPosition camera) { this.camera = camera; }

        internal static (double x, double y) World(LatLng p)
        {
            double s = Math.Sin(Math.Clamp(p.Latitude, -85, 85) * Math.PI / 180);
            return ((p.Longitude + 180) / 360, 0.5 - Math.Log((1 + s) / (1 - s)) / (4 * Math.PI));
        }

        internal static LatLng FromWorld(double x, double y) =>
            new LatLng(Math.Atan(Math.Sinh(Math.PI * (1 - 2 * y))) * 180 / Math.PI, x * 360 - 180);

        double Scale => 256 * Math.Pow(2, camera.Zoom);

        public Android.Graphics.Point ToScreenLocation(LatLng point)
        {
            var p = World(point);
            var c = World(camera.Target);
            // Tilt and bearing are not used here, so on a tilted or turned camera these points
            // differ from Google Maps, which projects with both.
            return new Android.Graphics.Point((int)Math.Round((p.x - c.x) * Scale + Width / 2), (int)Math.Round((p.y - c.y) * Scale + Height / 2));
        }

        public LatLng FromScreenLocation(Android.Graphics.Point point)
        {
            var c = World(camera.Target);
            return FromWorld(c.x + (point.X - Width / 2) / Scale, c.y + (point.Y - Height / 2) / Scale);
        }

        public VisibleRegion VisibleRegion => new VisibleRegion(new LatLngBounds(
            FromScreenLocation(new Android.Graphics.Point(0, (int)Height)), FromScreenLocation(new Android.Graphics.Point((int)Width, 0))));
    }

    public class GoogleMap : Java.Lang.Object
    {
        public const int MapTypeNone = 0, MapTypeNormal = 1, MapTypeSatellite = 2, MapTypeTerrain = 3, MapTypeHybrid = 4;

        /// <summary>The maps made so far, each with the activity that asked for it.</summary>
        public static readonly List<GoogleMap> Made = new List<GoogleMap>();

        static GoogleMap() { Host.Resetting += () => Made.Clear(); }

        internal GoogleMap(Context owner)
        {
            Owner = owner;
            Made.Add(this);
        }

        public Context Owner { get; }
        public int MapType { get; set; } = MapTypeNormal;
        public bool TrafficEnabled { get; set; }
        public UiSettings UiSettings { get; } = new UiSettings();
        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), 2, 0, 0);
        public Projection Projection => new Projection(CameraPosition);
        public readonly List<Marker> Markers = new List<Marker>();
        public readonly List<Polyline> Polylines = new List<Polyline>();
        public readonly List<Circle> Circles = new List<Circle>();

        public event EventHandler<MapClickEventArgs> MapClick;
        public event EventHandler<MapLongClickEventArgs> MapLongClick;
        public event EventHandler<MarkerDragEventArgs> MarkerDrag;
        public event EventHandler<MarkerDragEndEventArgs> MarkerDragEnd;
        public event EventHandler<PolylineClickEventArgs> PolylineClick;

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(this, options);
            Markers.Add(marker);
            return marker;
        }

        public Polyline AddPolyline(PolylineOptions options)
        {
            var line = new Polyline(this, options);
            Polylines.Add(line);
            return line;
        }

        public Circle AddCircle(CircleOptions options)
        {
            var circle = new Circle(this, options);
            Circles.Add(circle);
            return circle;
        }

        public void Clear()
        {
            Markers.Clear();
            Polylines.Clear();
            Circles.Clear();
        }

        public void MoveCamera(CameraUpdate update) => CameraPosition = update.Apply(CameraPosition);

        public void AnimateCamera(CameraUpdate update) => MoveCamera(update);

        /// <summary>
        /// The move is instant and OnFinish runs before this returns; Google Maps animates over the
        /// duration and calls back later, or calls OnCancel when interrupted.
        /// </summary>
        public void AnimateCamera(CameraUpdate update, int durationMs, ICancelableCallback callback)
        {
            MoveCamera(update);
            callback?.OnFinish();
        }

        /// <summary>The user taps the map at a point.</summary>
        public void Tap(LatLng point) => MapClick?.Invoke(this, new MapClickEventArgs(point));

        /// <summary>The user presses on the map at a point.</summary>
        public void LongPress(LatLng point) => MapLongClick?.Invoke(this, new MapLongClickEventArgs(point));

        /// <summary>The user drags a draggable marker to a point.</summary>
        public void Drag(Marker marker, LatLng to)
        {
            if (!marker.Draggable) throw new InvalidOperationException("That marker cannot be dragged");
            marker.Position = to;
            MarkerDrag?.Invoke(this, new MarkerDragEventArgs(marker));
            MarkerDragEnd?.Invoke(this, new MarkerDragEndEventArgs(marker));
        }

        /// <summary>The user taps a clickable line.</summary>
        public void Tap(Polyline line)
        {
            if (!line.Clickable) throw new InvalidOperationException("That line cannot be clicked");
            PolylineClick?.Invoke(this, new PolylineClickEventArgs(line));
        }

        public interface ICancelableCallback
        {
            void OnCancel();
            void OnFinish();
        }

        public class MapClickEventArgs : EventArgs
        {
            public MapClickEventArgs(LatLng point) { Point = point; }
            public LatLng Point { get; }
        }

        public class MapLongClickEventArgs : EventArgs
        {
            public MapLongClickEventArgs(LatLng point) { Point = point; }
            public LatLng Point { get; }
        }

        public class MarkerDragEventArgs : EventArgs
        {
            public MarkerDragEventArgs(Marker marker) { Marker = marker; }
            public Marker Marker { get; }
        }

        public class MarkerDragEndEventArgs : EventArgs
        {
            public MarkerDragEndEventArgs(Marker marker) { Marker = marker; }
            public Marker Marker { get; }
        }

        public class PolylineClickEventArgs : EventArgs
        {
            public PolylineClickEventArgs(Polyline polyline) { Polyline = polyline; }
            public Polyline Polyline { get; }
        }
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        /// <summary>
        /// Values are kept as given here; Google Maps clamps latitude to -90 to 90 and wraps
        /// longitude into -180 to 180.
        /// </summary>
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }

        public double Latitude { get; }
        public double Longitude { get; }

        /// <summary>
        /// Gives "lat,lng" here, where Google Maps writes "lat/lng: (lat,lng)".
        /// </summary>
        public override string ToString() => FormattableString.Invariant($"{Latitude:0.######},{Longitude:0.######}");
    }

    public class LatLngBounds : Java.Lang.Object
    {
        public LatLngBounds(LatLng southwest, LatLng northeast) { Southwest = southwest; Northeast = northeast; }

        public LatLng Southwest { get; }
        public LatLng Northeast { get; }

        /// <summary>
        /// Longitude is compared plainly here, so bounds that cross the 180th meridian contain
        /// nothing; Google Maps handles such bounds.
        /// </summary>
        public bool Contains(LatLng p) =>
            p.Latitude >= Southwest.Latitude && p.Latitude <= Northeast.Latitude && p.Longitude >= Southwest.Longitude && p.Longitude <= Northeast.Longitude;

        public class Builder : Java.Lang.Object
        {
            readonly List<LatLng> points = new List<LatLng>();

            public Builder Include(LatLng point) { points.Add(point); return this; }

            public LatLngBounds Build()
            {
                if (points.Count == 0) throw new InvalidOperationException("no included points");
                // Takes the plain minimum and maximum longitude, where Google Maps' builder may
                // cross the 180th meridian to keep the bounds narrower.
                return new LatLngBounds(new LatLng(points.Min(p => p.Latitude), points.Min(p => p.Longitude)),
                                        new LatLng(points.Max(p => p.Latitude), points.Max(p => p.Longitude)));
            }
        }
    }

    public class VisibleRegion : Java.Lang.Object
    {
        internal VisibleRegion(LatLngBounds bounds) { LatLngBounds = bounds; }

        public LatLngBounds LatLngBounds { get; }
    }

    public class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, float zoom, float tilt, float bearing) { Target = target; Zoom = zoom; Tilt = tilt; Bearing = bearing; }

        public LatLng Target { get; }
        public float Zoom { get; }
        public float Tilt { get; }
        public float Bearing { get; }

        public static Builder InvokeBuilder() => new Builder();

        public class Builder : Java.Lang.Object
        {
            LatLng target = new LatLng(0, 0);
            float zoom, tilt, bearing;

            public Builder Target(LatLng target) { this.target = target; return this; }
            public Builder Zoom(float zoom) { this.zoom = zoom; return this; }
            public Builder Tilt(float tilt) { this.tilt = tilt; return this; }
            public Builder Bearing(float bearing) { this.bearing = bearing; return this; }
            public CameraPosition Build() => new CameraPosition(target, zoom, tilt, bearing);
        }
    }

    /// <summary>An icon: a drawable by resource id, or a picture made by the app.</summary>
    public class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(int resourceId) { ResourceId = resourceId; }

        public int ResourceId { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromResource(int resourceId) => new BitmapDescriptor(resourceId);

        /// <summary>
        /// The picture is not kept here: every bitmap gives a descriptor with resource id 0.
        /// </summary>
        public static BitmapDescriptor FromBitmap(Android.Graphics.Bitmap image) => new BitmapDescriptor(0);
    }

    public class MarkerOptions : Java.Lang.Object
    {
        internal LatLng Position;
        internal string Title;
        internal BitmapDescriptor Icon;
        internal bool IsDraggable, IsFlat;

        public MarkerOptions SetPosition(LatLng position) { Position = position; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
        public MarkerOptions SetIcon(BitmapDescriptor icon) { Icon = icon; return this; }
        public MarkerOptions Draggable(bool draggable) { IsDraggable = draggable; return this; }
        /// <summary>
        /// The flat flag is stored but no marker reads it, so markers never lie flat as in Google
        /// Maps.
        /// </summary>
        public MarkerOptions Flat(bool flat) { IsFlat = flat; return this; }
    }

    public class Marker : Java.Lang.Object
    {
        readonly GoogleMap map;

        internal Marker(GoogleMap map, MarkerOptions options)
        {
            this.map = map;
            Position = options.Position;
            Title = options.Title;
            Icon = options.Icon;
            // Fixed by the options here; Google Maps also lets the app change it on the marker.
            Draggable = options.IsDraggable;
        }

        public LatLng Position { get; set; }
        public string Title { get; set; }
        public string Snippet { get; set; }
        public bool Visible { get; set; } = true;
        public float ZIndex { get; set; }
        public bool Draggable { get; }
        public BitmapDescriptor Icon { get; private set; }
        public bool IsInfoWindowShown { get; private set; }

        public void SetIcon(BitmapDescriptor icon) => Icon = icon;
        /// <summary>
        /// Ignored here; Google Maps moves the icon's anchor point.
        /// </summary>
        public void SetAnchor(float u, float v) { }
        public void ShowInfoWindow() => IsInfoWindowShown = true;
        public void HideInfoWindow() => IsInfoWindowShown = false;
        public void Remove() => map.Markers.Remove(this);
    }

    public class PolylineOptions : Java.Lang.Object
    {
        internal readonly List<LatLng> Points = new List<LatLng>();
        internal int Color = unchecked((int)0xFF000000);
        internal float Width = 10;

        public PolylineOptions Add(params LatLng[] points) { Points.AddRange(points); return this; }
        /// <summary>
        /// The geodesic flag is dropped, and Polyline copies only the points and colour, not the
        /// width.
        /// </summary>
        public PolylineOptions Geodesic(bool geodesic) => this;
        public PolylineOptions InvokeColor(int color) { Color = color; return this; }
        public PolylineOptions InvokeWidth(float width) { Width = width; return this; }
    }

    public class Polyline : Java.Lang.Object
    {
        readonly GoogleMap map;

        internal Polyline(GoogleMap map, PolylineOptions options)
        {
            this.map = map;
            Points = options.Points.ToList();
            Color = options.Color;
        }

        public IList<LatLng> Points { get; set; }
        public int Color { get; set; }
        public bool Clickable { get; set; }
        public Java.Lang.Object Tag { get; set; }

        public void Remove() => map.Polylines.Remove(this);
    }

    public class CircleOptions : Java.Lang.Object
    {
        internal LatLng Center;
        internal double Radius;

        public CircleOptions InvokeCenter(LatLng center) { Center = center; return this; }
        public CircleOptions InvokeRadius(double radius) { Radius = radius; return this; }
        /// <summary>
        /// Fill, stroke and clickable settings are all dropped here, while Google Maps draws
        /// circles and makes them clickable by them.
        /// </summary>
        public CircleOptions InvokeFillColor(int color) => this;
        public CircleOptions InvokeStrokeColor(int color) => this;
        public CircleOptions InvokeStrokeWidth(float width) => this;
        public CircleOptions Clickable(bool clickable) => this;
    }

    public class Circle : Java.Lang.Object
    {
        readonly GoogleMap map;

        internal Circle(GoogleMap map, CircleOptions options)
        {
            this.map = map;
            Center = options.Center;
            Radius = options.Radius;
        }

        public LatLng Center { get; set; }
        public double Radius { get; set; }

        public void Remove() => map.Circles.Remove(this);
    }
}
