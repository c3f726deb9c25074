/*
 * Wraps a SignalR hub connection with a one-minute retry loop. Connect builds and starts a
 * connection with a fixed access token, replacing any connection that is not connected. A close or
 * a failed start arms a timer that calls TryReconnect until the connection is back or has been
 * cleared. Disconnect clears the field first, so a close it causes ends retrying.
 */
using Microsoft.AspNetCore.SignalR.Client;
using NLog;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lanvatec.AppXam.SignalR
{
	public class SignalRClient
	{
		private HubConnection _connection;
		private Timer reconnectAttemptTimer;

		protected readonly Logger logger = LogManager.GetCurrentClassLogger();

		public HubConnection Connection
		{
			get { return _connection; }
		}

		protected bool IsConnected
		{
			get { return _connection != null && _connection.State == HubConnectionState.Connected; }
		}

		private uint reconnectAttemptInterval { get { return 60000; } }

		public SignalRClient()
		{
			// A due time and period of -1 keep the timer idle until StartReconnectAttemptTimer
			// sets them.
			reconnectAttemptTimer = new Timer((s) =>
			{
				TryReconnect();
			});
			reconnectAttemptTimer.Change(-1, -1);
		}

		protected virtual async Task Connect(string url, string accessToken)
		{
			try
			{
				if (_connection != null && _connection.State == HubConnectionState.Connected)
				{
					return;
				}

				if (_connection != null)
				{
					// Disconnect sets _connection to null, so the build branch below always runs
					// after it.
					await Disconnect();
				}

				if (_connection == null)
				{
					_connection = new HubConnectionBuilder().WithUrl(url, o =>
						{
							o.AccessTokenProvider = () => Task.FromResult(accessToken);
						})
						.Build();

					_connection.Closed += error =>
					{
						StartReconnectAttemptTimer();
						return Task.CompletedTask;
					};

					// If this throws, the built connection stays in _connection, and the catch's
					// timer retries StartAsync on it every minute.
					await _connection.StartAsync();
				}
			}
			catch(Exception ex)
			{
				StartReconnectAttemptTimer();
				logger.Error(ex, "Error in connect");
			}
		}

		public virtual async Task Disconnect()
		{
			try
			{
				var conn = _connection;
				_connection = null;

				if (conn != null && conn.State == HubConnectionState.Connected)
				{
					await conn.StopAsync();
				}

				if (conn != null)
				{
					await conn.DisposeAsync();
				}

			}
			catch(Exception ex)
			{
				logger.Error(ex, "Error in Disconnect");
			}
		}

		protected async Task InvokeAsync(string methodName, object param)
		{
			try
			{
				if (IsConnected)
				{
					await _connection.InvokeAsync(methodName, param);
				}
			}
			catch(Exception ex)
			{
				logger.Error(ex, "Error in InvokeAsync {0}", methodName);
			}
		}

		/// <summary>
		/// Returns null without a connection; the handler is bound only to the current connection
		/// and is lost when Connect replaces it.
		/// </summary>
		protected IDisposable AddEventHandler<T>(string methodName, Action<T> handler) where T : class
		{
			var conn = _connection;
			if (conn == null)
				return null;

			return conn.On(methodName, handler);
		}

		private void StartReconnectAttemptTimer()
		{
			reconnectAttemptTimer.Change(reconnectAttemptInterval, reconnectAttemptInterval);
		}

		private async void TryReconnect()
		{
			try
			{
				if (_connection != null)
				{
					await _connection.StartAsync();

					if (IsConnected)
					{
						// A failed StartAsync leaves the timer running, so the next tick tries
						// again.
						reconnectAttemptTimer.Change(-1, -1);
					}
				}
				else
				{
					reconnectAttemptTimer.Change(-1, -1);
				}
			}
			catch(Exception ex)
			{
				logger.Error(ex, "Error in TryReconnect");
			}
		}
	}
}
