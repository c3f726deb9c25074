/*
 * Reports whether the device is connected to a car by querying the car-connection content provider
 * and reading its state column. QueryForState runs a fresh query on each call and returns true
 * only when the first row holds a state other than the not-connected value 0. A missing cursor, an
 * empty result or an absent column each yield false.
 */
using System;
using Android.Content;
using Android.Database;
using Android.Net;
using Android.Util;

public class AutoConnectionDetector
{
    readonly Context context;

    static readonly string TAG = "AutoConnectionDetector";

    const string CAR_CONNECTION_STATE = "CarConnectionState"; // CarConnection.CONNECTION_STATE
    const int CONNECTION_TYPE_NOT_CONNECTED = 0; // CarConnection.CONNECTION_TYPE_NOT_CONNECTED
    const int CONNECTION_TYPE_NATIVE = 1; // CarConnection.CONNECTION_TYPE_NATIVE
    const int CONNECTION_TYPE_PROJECTION = 2; // CarConnection.CONNECTION_TYPE_PROJECTION

    const string CAR_CONNECTION_AUTHORITY = "androidx.car.app.connection"; // CarConnection.CAR_CONNECTION_AUTHORITY
    /// <summary>
    /// Content URI with the content scheme, the car-connection authority and no path. It is built
    /// once per instance and passed to every query.
    /// </summary>
    readonly Android.Net.Uri PROJECTION_HOST_URI = new Android.Net.Uri.Builder()
        .Scheme("content")
        .Authority(CAR_CONNECTION_AUTHORITY)
        .Build();

    public AutoConnectionDetector(Context context)
    {
        this.context = context;
    }

    public bool QueryForState()
    {
        var cursor = this.context.ContentResolver.Query(PROJECTION_HOST_URI, new string[] { CAR_CONNECTION_STATE }, null, null, null);
        // Returns false before any row is read, both when the provider cannot be resolved and when
        // it returns no rows.
        if (cursor == null || cursor.Count < 1)
        {
            return false;
        }

        if (cursor.MoveToFirst())
        {
            int carConnectionIdx = cursor.GetColumnIndex(CAR_CONNECTION_STATE);
            if (carConnectionIdx < 0)
            {
                cursor.Close();
                return false;
            }
            // Any nonzero state counts as connected: 1 (native) and 2 (projection) both fall
            // through to return true.
            if (cursor.GetInt(carConnectionIdx) == CONNECTION_TYPE_NOT_CONNECTED)
            {
                cursor.Close();
                return false;
            }

            Log.Info(TAG, "Android Auto connected");

            cursor.Close();
            return true;

        }
        else
        {
            cursor.Close();
            return false;
        }
    }
}
