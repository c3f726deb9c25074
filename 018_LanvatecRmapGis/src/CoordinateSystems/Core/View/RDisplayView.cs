/*
 * Maps between the world coordinates of an RMapView and display coordinates, and drives pan, zoom
 * and fit-to-extent changes of that view. The map view holds the world center and the world units
 * per pixel. This class holds the display size, the display center and the per-axis factors conFx
 * and conFy, each equal to the axis orientation sign divided by the display units per pixel. Every
 * change goes through mapView.setByUnitsPerPixel, whose result is returned.
 */
using System;

namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core.View
{
    public class RDisplayView
    {
        private double displayWidth;
        private double displayHeight;
        private RCoordinate displayCenter;
        private double xAxisScalingOrientation;
        private double yAxisScalingOrientation;
        private double displayUnitsPerPixel;
        /// <summary>
        /// Computed with their reciprocals in the constructor, so each transform is a multiply. An
        /// orientation or a displayUnitsPerPixel of 0 makes one of each pair 0 and the other
        /// infinite.
        /// </summary>
        private double conFx;
        private double invconFx;
        private double conFy;
        private double invconFy;

        private RDisplayView()
        {
        }

        /// <summary>
        /// Defaults are one display unit per pixel, the center at the middle of the display, and y
        /// orientation -1, so a larger world y gives a smaller display y.
        /// </summary>
        public RDisplayView(double displayWidth, double displayHeight)
            : this(displayWidth, displayHeight, 1, new RCoordinate(displayWidth / 2,
                        displayHeight / 2), 1, -1)
        {
        }

        public RDisplayView(double displayWidth, double displayHeight, double displayUnitsPerPixel,
                RCoordinate displayCenter, double xAxisScalingOrientation,
                double yAxisScalingOrientation)
        {
            this.displayWidth = displayWidth;
            this.displayHeight = displayHeight;
            this.displayUnitsPerPixel = displayUnitsPerPixel;
            this.displayCenter = displayCenter;
            this.xAxisScalingOrientation = xAxisScalingOrientation;
            this.yAxisScalingOrientation = yAxisScalingOrientation;

            this.conFx = xAxisScalingOrientation / displayUnitsPerPixel;
            this.conFy = yAxisScalingOrientation / displayUnitsPerPixel;
            this.invconFx = 1 / conFx;
            this.invconFy = 1 / conFy;
        }

        /// <summary>
        /// For example, with an 800×600 default view, world center (1000,2000) and 10 world units
        /// per pixel, world (1100,2100) maps to display (410,290).
        /// </summary>
        public virtual void transformFromWorld(RMapView mapView, RCoordinate world, RCoordinate display)
        {
            display.x = displayCenter.x - invconFx * (mapView.worldCenter.x - world.x) / mapView.worldUnitsPerPixel;
            display.y = displayCenter.y - invconFy * (mapView.worldCenter.y - world.y) / mapView.worldUnitsPerPixel;
        }

        /// <summary>
        /// Exact inverse of transformFromWorld: in the same example, display (410,290) returns
        /// world (1100,2100).
        /// </summary>
        public virtual void transformToWorld(RMapView mapView, RCoordinate display, RCoordinate world)
        {
            world.x = mapView.worldCenter.x - conFx * (displayCenter.x - display.x) * mapView.worldUnitsPerPixel;
            world.y = mapView.worldCenter.y - conFy * (displayCenter.y - display.y) * mapView.worldUnitsPerPixel;
        }

        /// <summary>
        /// Pan is given in pixels and converted to world units through conFx, conFy and the current
        /// scale. zoomFactor multiplies units per pixel, so values above 1 show more of the world.
        /// </summary>
        public virtual bool panZoom(RMapView mapView, double panX, double panY, double zoomFactor)
        {
            RCoordinate newWorldCenter = new RCoordinate();
            newWorldCenter.x = mapView.worldCenter.x + panX * conFx * mapView.worldUnitsPerPixel;
            newWorldCenter.y = mapView.worldCenter.y + panY * conFy * mapView.worldUnitsPerPixel;
            return mapView.setByUnitsPerPixel(newWorldCenter, mapView.worldUnitsPerPixel * zoomFactor);
        }

        /// <summary>
        /// Fits the view system's valid area; if that area cannot be computed, false is returned
        /// instead of throwing.
        /// </summary>
        public virtual bool zoomAll(RMapView mapView)
        {
            try
            {
                REnvelope v = mapView.viewCs.ValidArea;
                return this.zoomToExtent(mapView, v);
            }
            catch(RCsTransformException)
            {

            }

            return false;
        }

        public virtual bool zoomToExtent(RMapView mapView, REnvelope extent)
        {
            // Takes the larger of the units per pixel needed to fit the width and the height, so the
            // whole extent fits on the display.
            double worldUnitsPerPixelRequired = Math.Max(extent.Width / (this.displayWidth * Math.Abs(this.conFx)),
                extent.Height / (this.displayHeight * Math.Abs(this.conFy)));
            // For example, a 2000×1000 extent on an 800×600 default display needs max(2.5, 1.67) =
            // 2.5 units per pixel.
            return mapView.setByUnitsPerPixel(extent.Center, worldUnitsPerPixelRequired);
        }

        public virtual REnvelope getWorldEnvelope(RMapView mapView)
        {
            // Abs keeps upperLeft above and left of lowerRight whatever the orientation signs; for
            // example, 800×600 at 10 units per pixel gives an 8000×6000 world box around the
            // center.
            double halfWidth = 0.5 * this.displayWidth * Math.Abs(this.conFx) * mapView.worldUnitsPerPixel;
            double halfHeight = 0.5 * this.displayHeight * Math.Abs(this.conFy) * mapView.worldUnitsPerPixel;
            RCoordinate upperLeft = new RCoordinate(mapView.worldCenter.x - halfWidth, mapView.worldCenter.y + halfHeight);
            RCoordinate lowerRight = new RCoordinate(mapView.worldCenter.x + halfWidth, mapView.worldCenter.y - halfHeight);
            return new REnvelope(upperLeft, lowerRight);
        }
    }
}
