using System;
using Lanvatec.Rmap.Gis.CoordinateSystems.Core.Projection;
using RCoordinateSystem = Lanvatec.Rmap.Gis.CoordinateSystems.Core.RCoordinateSystem;

namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core.View
{


	/// <summary>
	/// A class to store properties of a view.
	/// 
	/// 
	/// </summary>
	public class RMapView
	{
		/// <summary>
		/// The coordinate system of the view.
		/// </summary>
		protected internal RCoordinateSystem viewCs;
		/// <summary>
		/// The geo center of the view. </summary>
		protected internal RCoordinate worldCenter;
		/// <summary>
		/// Number of virtual pixels per view space unit. </summary>
		protected internal double worldUnitsPerPixel;
		/// <summary>
		/// The scale in meters for the view space
		/// 
		/// This is mutable to support updates in altitude.
		/// </summary>
		protected internal RCoordinate worldUnitScales;

		/// <summary>
		/// Gets or sets the coordinate system. </summary>
		/// <returns> the coordinate system for the view
		/// </returns>
		public virtual RCoordinateSystem CoordinateSystem
		{
			get
			{
				return viewCs;
			}
			set
			{
				if (viewCs.Equals(value))
				{
					return;
				}
        // Try a full transform first so the centre and zoom carry over; a failure falls back to
        // the default view for the new system.
        RMapView tempView = null;
        try
        {
          tempView = transformView(value);
        }
        catch (RCsTransformException)
        {
          tempView = null;
        }
        if (tempView == null)
        {
          tempView = new RMapView(value);
        }
        // Copy every field from the temporary view so this instance keeps its identity while
        // taking the new state.
        viewCs = tempView.viewCs;
        worldCenter = tempView.worldCenter;
        worldUnitsPerPixel = tempView.worldUnitsPerPixel;
        worldUnitScales = tempView.worldUnitScales;
        // Re-centre a projected system on the new world centre, keeping meters per pixel.
        setAutoProjected();
      }
		}

		/// <summary>
		/// Gets the view center.
		/// 
		/// </summary>
		/// <returns> the view center in the view coordinate system </returns>
		public virtual RCoordinate Center
		{
			get
			{
				// Return a copy so callers cannot move the view's centre through the returned
				// object.
				return new RCoordinate(worldCenter.x, worldCenter.y);
			}
		}

		/// <summary>
		/// Gets the units per pixel factor.
		/// 
		/// </summary>
		/// <returns> the current zoom level in view coordinate units </returns>
		public virtual double UnitsPerPixel
		{
			get
			{
				return worldUnitsPerPixel;
			}
		}

		/// <summary>
		/// Gets the meters per pixel factor.
		/// 
		/// </summary>
		/// <returns> the current zoom level in meters </returns>
		public virtual double MetersPerPixel
		{
			get
			{
				// Meters per pixel uses only the x scale; for example 0.5 units per pixel with 2
				// meters per unit gives 1 meter per pixel.
				return worldUnitsPerPixel * worldUnitScales.x;
			}
		}

		/// <summary>
		/// Private constructor forces subclasses to construct view by explicitly
		/// setting all the mutables in an atomic open to minimize the number
		/// of revalidations required.
		/// </summary>
		private RMapView()
		{
		}

		/// <summary>
		/// Creates a view with a default scale and center based on the defined envelope
		/// of the <code>RCoordinateSystem</code>.
		/// </summary>
		/// <param name="viewCs"> coordinate system associated with the view
		/// </param>
		public RMapView(RCoordinateSystem viewCs)
		{
			this.viewCs = viewCs;
			worldCenter = new RCoordinate(0, 0);
			// Fallback zoom used when the valid area cannot be computed: 1000 times the unit
			// conversion factor per pixel.
			worldUnitsPerPixel = 1000 * viewCs.units.conversionFactor;
			worldUnitScales = new RCoordinate(viewCs.units.conversionFactor, viewCs.units.conversionFactor, viewCs.verticalUnit.conversionFactor);

			// if possible calculate a zoom level to show all of the useful area for this coordinate system
			try
			{
				REnvelope csArea = viewCs.ValidArea;
				// The larger side of the valid area divided by 400; for example a 40000-unit wide
				// area gives 100 units per pixel.
				double pixelsPerWorldUnit = Math.Max(csArea.Width, csArea.Height) / 400;
				RCoordinate mapCenter = csArea.Center;
				RCoordinate unitScales = viewCs.measureUnitsInMeters(mapCenter);
				// Fields are assigned only after every call above succeeds, so a failure leaves
				// the defaults whole.
				worldCenter = mapCenter;
				worldUnitsPerPixel = pixelsPerWorldUnit;
				worldUnitScales = unitScales;

			}
			catch (RCsTransformException e)
			{
				// default scale values
			}
			// Runs on the defaults too, so a projected system is always re-centred once on
			// construction.
			setAutoProjected();
		}

		/// <summary>
		/// Select a scale by identifying the scale needed to have the specified view
		/// center appear at the center of the display area.
		/// </summary>
		/// <param name="center"> the center point of the view
		/// </param>
		/// <param name="unitsPerPixel">  number of units per virtual pixel </param>
		/// <returns> true if the scale is accepted </returns>
		public virtual bool setByUnitsPerPixel(RCoordinate center, double unitsPerPixel)
		{
			return setView(center, unitsPerPixel);
		}

		/// <summary>
		/// Select a scale by identifying the scale needed to have the specified view
		/// center appear at the center of the display area.
		/// </summary>
		/// <param name="center"> the center point of the view
		/// </param>
		/// <param name="metersPerPixel">  number of meters per screen pixel </param>
		/// <returns> true if the scale is accepted </returns>
		public virtual bool setByMetersPerPixel(RCoordinate center, double metersPerPixel)
		{
			RCoordinate unitScales = null;
			try
			{
				unitScales = viewCs.measureUnitsInMeters(center);
			}
			catch (RCsTransformException e)
			{
				return false; // the default behavior is to fail without any log - client should check result of operation
			}
			// Converts meters to view units with the x scale at the requested centre, not at the
			// current centre.
			return setView(center, metersPerPixel / unitScales.x);
		}

		/// <summary>
		/// Set this view to claim the same area and zoom as the supplied view.
		/// 
		/// </summary>
		/// <param name="view"> a view that need not be in the same coordinate system. </param>
		/// <returns> true if the view is set successfully
		/// </returns>
		public virtual bool setByOtherView(RMapView view)
		{
			try
			{
				// Transforms the other view into this system, then passes through the same checks
				// as any other set.
				RMapView tranformed = view.transformView(viewCs);
				return setView(tranformed.worldCenter, tranformed.worldUnitsPerPixel);
			}
			catch (RCsTransformException e)
			{
				return false; // the default behavior is to fail without any log - client should check result of operation
			}
		}

		/// <summary>
		/// Transform the view to the target coordinate system.
		/// </summary>
		/// <param name="targetCs"> the target coordinate system
		/// </param>
		/// <returns> the transformed map view
		/// </returns>
		/// <seealso cref= RCoordinateSystem#transformTo </seealso>
		/// <exception cref="RCsTransformException"> thrown if the transform cannot be successfully applied </exception>
		public virtual RMapView transformView(RCoordinateSystem targetCs)
		{
			// if the current view cs is the same as the supplied cs, then skip the transform
			if (viewCs.Equals(targetCs))
			{
				// Returns this instance, not a copy, so a caller that changes the result changes
				// this view.
				return this;
			}

			// Move the projection center if possible to get projected coordinates for geographic data
			if (targetCs.CrsType == RCoordinateSystem.CRS_TYPE_PROJECTED)
			{
				try
				{
					RCoordinate centerLL = null;

					// if the source is projected then use the current projection center as the target projection center after the transform
					if (viewCs.CrsType == RCoordinateSystem.CRS_TYPE_PROJECTED || viewCs.CrsType == RCoordinateSystem.CRS_TYPE_AUTOPROJECTED)
					{
						// An auto-projected system is cast to a projected system here, so it must derive
						// from RProjectedCoordinateSystem.
						centerLL = ((RProjectedCoordinateSystem)viewCs).projection.getProjectionCenterLonLat();
					}
					// if the source is Geographic then use the current world center as the target projection center after the transform
					if (viewCs.CrsType == RCoordinateSystem.CRS_TYPE_GEOGRAPHIC)
					{
						centerLL = worldCenter;
					}
					if (centerLL != null)
					{
						((RProjectedCoordinateSystem)targetCs).projection.setProjectionCenterLonLat(centerLL); // ignore the return
					}
				}
				catch (RProjectionTransformException e)
				{
					// ignore the exception
				}
			}

			// the new worldCenter will be
			RCoordinate newWorldCenter = new RCoordinate();

			// transform to the new worldCenter coordinate system
			targetCs.transformFrom(viewCs, worldCenter, newWorldCenter);

			// new unit scales
			RMapView newMapView = new RMapView();
			newMapView.viewCs = targetCs;
			newMapView.worldCenter = newWorldCenter;
			newMapView.worldUnitScales = targetCs.measureUnitsInMeters(newMapView.worldCenter);
			// Keeps the ground resolution: the old meters per pixel divided by the new system's
			// meters per unit at the new centre.
			newMapView.worldUnitsPerPixel = MetersPerPixel / newMapView.worldUnitScales.x;
			newMapView.setAutoProjected();
			return newMapView;
		}

		/// <summary>
		/// Returns a copy of the current object.
		/// </summary>
		/// <returns> RMapView </returns>
		public virtual RMapView copy()
		{
			RMapView newMapView = new RMapView();
			newMapView.viewCs = viewCs;
			newMapView.worldCenter = new RCoordinate(worldCenter.x, worldCenter.y);
			newMapView.worldUnitsPerPixel = worldUnitsPerPixel;
			// Only x and y of the unit scales are copied; the vertical scale is not carried over.
			newMapView.worldUnitScales = new RCoordinate(worldUnitScales.x, worldUnitScales.y);
			return newMapView;
		}

		/// <summary>
		/// Check for object-level equality.
		/// </summary>
		/// <param name="otherView">
		///        the other instance to test for equality
		/// </param>
		/// <returns> true if the objects are equal, false otherwise
		/// </returns>
		public override bool Equals(object otherView)
		{
			if (otherView == null)
			{
				return false;
			}
			// Reference check; the cast below throws InvalidCastException for an object that is
			// not an RMapView.
			if (this == otherView)
			{
				return true;
			}

			RMapView other = (RMapView)otherView;

			// check the view center and coordinate system first as they are the most likely to differ
			if (!viewCs.Equals(other.viewCs))
			{
				return false;
			}
			// Exact floating point comparison; values that differ by rounding are unequal.
			if (worldUnitsPerPixel != other.worldUnitsPerPixel)
			{
				return false;
			}
			if (worldCenter.x != other.worldCenter.x)
			{
				return false;
			}
			if (worldCenter.y != other.worldCenter.y)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Initial prime for hash combination.
		/// </summary>
		private const int HASH_INIT_PRIME = 17;

		/// <summary>
		/// Multiplication prime for hash combination.
		/// </summary>
		private const int HASH_MUL_PRIME = 37;

		/// <seealso cref= Object#hashCode() </seealso>
		public override int GetHashCode()
		{
			int hashCode = HASH_INIT_PRIME;
			hashCode = HASH_MUL_PRIME * hashCode + viewCs.GetHashCode();
			// Truncation to int means views that differ only in fractions hash alike; this is
			// consistent with Equals.
			hashCode = HASH_MUL_PRIME * hashCode + (int)worldUnitsPerPixel;
			hashCode = HASH_MUL_PRIME * hashCode + (int)worldCenter.x;
			hashCode = HASH_MUL_PRIME * hashCode + (int)worldCenter.y;
			return hashCode;
		}

		/// <summary>
		/// validates the supplied parameters before setting the view
		/// </summary>
		/// <param name="center">
		///            the center point of the view </param>
		/// <param name="unitsPerPixel">
		///            number of units per screen pixel </param>
		/// <returns> true if the scale is accepted </returns>
		private bool setView(RCoordinate center, double unitsPerPixel)
		{
			// Rejects NaN and zero zoom; negative or infinite values pass this check.
			if (double.IsNaN(center.x) || double.IsNaN(center.y) || double.IsNaN(unitsPerPixel) || unitsPerPixel == 0)
			{
				return false;
			}

			RCoordinate unitScales = null;
			try
			{
				// The scale lookup comes before any field is written, so a failure leaves the view
				// unchanged.
				unitScales = viewCs.measureUnitsInMeters(center);
			}
			catch (RCsTransformException e)
			{
				return false; // the default behavior is to fail without any log - client should check result of operation
			}
			worldCenter = new RCoordinate(center.x, center.y);
			worldUnitsPerPixel = unitsPerPixel;
			worldUnitScales = unitScales;
			setAutoProjected();
			return true;
		}

		/// <summary>
		/// private method that guarantees that a projected cs will be auto-magically reset to meet the boundary of
		/// operation
		/// </summary>
		private void setAutoProjected()
		{
			if (viewCs.CrsType == RCoordinateSystem.CRS_TYPE_PROJECTED)
			{
				try
				{
					// Save the ground resolution first so zoom can be restored after the centre
					// moves.
					double oldPPM = MetersPerPixel;
					RCoordinate newProj = null;
					try
					{
						newProj = ((RProjectedCoordinateSystem)viewCs).projection.setProjectionCenter(worldCenter);
					}
					catch (RProjectionTransformException e)
					{
						return; // ignore the exception and do not change the world center
					}

					// The projection may return a centre that differs from the requested one; the
					// view follows it.
					worldCenter = newProj;
					worldUnitScales = viewCs.measureUnitsInMeters(worldCenter);
					// Re-derive units per pixel so meters per pixel match the value before
					// re-centring.
					worldUnitsPerPixel = oldPPM / worldUnitScales.x;

				}
				catch (RCsTransformException e)
				{
					// do nothing since the view may be for a standard projection where the projection center is constant
				}
			}
		}
	}

}
