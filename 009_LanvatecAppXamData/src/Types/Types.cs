/*
 * Maps each class to a sqlite-net table: properties become columns of the table named in the Table
 * attribute, and PrimaryKey marks the column that InsertOrReplace, Update, Delete and Find match
 * on. Three classes share the RouteData table, so callers can read or write a subset of its
 * columns without loading the Data payload.
 */
using System;
using SQLite;

namespace Lanvatec.AppXam.Data.Types
{
#region Geofence
	[Table("SensorAppGeofences")]
	public class GeofenceData
	{
		public GeofenceData()
		{
		}

		/// <summary>
		/// Not the key; LocalID below is.
		/// </summary>
		public Guid ID { get; set; }

		/// <summary>
		/// Assigned by SQLite on insert, so a new object's value is replaced once it is saved.
		/// </summary>
		[PrimaryKey, AutoIncrement]
		public int LocalID { get; set; }

		public double LocationToggleData_Longitude { get; set; }

		public double LocationToggleData_Latitude { get; set; }

		public DateTime LocationToggleData_TimeStamp { get; set; }

		public string LocationToggleData_CurrentAccuracy { get; set; }

		/// <summary>
		/// Starts false for every new record.
		/// </summary>
		public bool SavedToServer { get; set; } = false;
	}


#endregion


#region KeyValueStorage
	[Table("KeyValueStorage")]
	public class KeyValueStorage
	{
		public KeyValueStorage()
		{
		}

		[PrimaryKey]
		public string Key { get; set; }

		public string Value { get; set; }
	}

#endregion


#region MetricsData
    [Table("MetricsData")]
    public class MetricsData
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Type { get; set; }
        public long Activated { get; set; }
        public long Deactivated { get; set; }
    }
#endregion

#region RouteData

	/// <summary>
	/// Shares the RouteData table but carries only Id and Order, so an update through it writes
	/// just the Order column for the matching Id.
	/// </summary>
	[Table("RouteData")]
	public class RouteDataOrder
	{
		[PrimaryKey]
		public string Id { get; set; }

		public int Order { get; set; }
	}

	[Table("RouteData")]
	public class RouteDataSimple
	{
		[PrimaryKey]
		public string Id { get; set; }

		public string Title { get; set; }

		public string Owner { get; set; }

		public DateTime? LastModified { get; set; }

		public int Order { get; set; }
	}

	/// <summary>
	/// Full row mapping; creating the table through this class defines the columns the two narrower
	/// mappings rely on.
	/// </summary>
	[Table("RouteData")]
	public class RouteData
	{
		[PrimaryKey]
		public string Id { get; set; }

		public string Title { get; set; }

		public string Owner { get; set; }

		public string RoutingVersion { get; set; }

		public DateTime? LastModified { get; set; }

		public int Order { get; set; }

		public string Data { get; set; }
	}

#endregion


#region SensorData
	[Table("SensorAppData")]
	public class SensorData
	{
		public SensorData()
		{
		}

		public Guid ID { get; set; }

		[PrimaryKey, AutoIncrement]
		public int LocalID { get; set; }

		public double LocationData_Longitude { get; set; }

		public double LocationData_Latitude { get; set; }

		public string LocationData_Accuracy { get; set; }

		public DateTime LocationData_TimeStamp { get; set; }

		public double AccelerationData_Acc_X { get; set; }

		public double AccelerationData_Acc_Y { get; set; }

		public double AccelerationData_Acc_Z { get; set; }

		public DateTime AccelerationData_TimeStamp_X { get; set; }

		public DateTime AccelerationData_TimeStamp_Y { get; set; }

		public DateTime AccelerationData_TimeStamp_Z { get; set; }

		public bool SavedToServer { get; set; } = false;
	}

#endregion


#region DogodekServiceAreaCache
	[Table("DogodekServiceAreaCache")]
	public class DogodekServiceAreaCache
	{
		[PrimaryKey]
		public string Key { get; set; }

		/// <summary>
		/// Indexed because the cache cleanup deletes by range on this column.
		/// </summary>
		[Indexed]
		public DateTime Timestamp { get; set; }

		public string Value { get; set; }
	}
	#endregion
}
