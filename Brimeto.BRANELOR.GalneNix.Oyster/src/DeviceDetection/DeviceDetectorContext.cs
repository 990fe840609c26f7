/*
 * Runs a device-detection state machine: it holds the current DeviceDetectorState, swaps it under
 * a lock, and reports outcomes to subscribers through five events. Recogniser signals, unexpected
 * connection drops and a one-shot attempt timer each move the context to a new state that carries
 * the current state's Param forward. Every Publish method detaches from the recognisers and the
 * connection before raising its event. Events are wired only in the constructor, from the initial
 * state's Param, so that Param must already be set.
 */
using System.Threading;
using Brimeto.BRANELOR.GalneNix.CoralReef;

namespace Brimeto.BRANELOR.GalneNix.Oyster.DeviceDetection
{
	public class DeviceDetectorContext : IDeviceDetectorContext, System.IDisposable
	{
		#region Events

		public event ProtectedEventHandler<IDeviceInfo> Detected;
		public event ProtectedEventHandler<IDeviceInfo> NotDetected;
		public event ProtectedEventHandler<IDeviceInfo> NotSupported;
		public event ProtectedEventHandler<IDeviceInfo> FailedFirmwareCheck;
		public event ProtectedEventHandler<IDeviceInfo> Aborted;

		#endregion

		#region Constructor

		public DeviceDetectorContext(DeviceDetectorState state)
		{
			State = state;
			SubscribeToEvents();
		}

		#endregion

		#region Private Fields

		private Timer _attemptTimer;
		private readonly object _stateLock = new object();

		#endregion

		#region IDeviceDetectorContext Members

		public DeviceDetectorState State { get; set; }

		/// <summary>
		/// The old state's OnFinished runs before the swap. A null newState leaves the context with
		/// no state, and no longer listening to the recognisers and the connection.
		/// </summary>
		public void Change(DeviceDetectorState newState, DeviceDetectorStateData param)
		{
			// C# locks are re-entrant on the same thread, so handlers that already hold _stateLock
			// can call Change without deadlocking.
			lock (_stateLock)
			{
				if (State != null)
				{
					if (newState == null) UnsubscribeFromEvents();
					State.OnFinished();
				}

				State = newState;

				if (State != null)
				{
					// Param is assigned before State.Change so the entering state can read the
					// device info and recognisers straight away.
					State.Param = param;
					// The entering state runs inside the lock and may itself call Change or a
					// Publish method.
					State.Change(this);
				}
			}
		}

		public void PublishDetected(IDeviceInfo deviceInfo)
		{
			UnsubscribeFromEvents();
			ProtectedEventHandlerHelper.Publish(Detected, deviceInfo);
		}

		public void PublishNotDetected(IDeviceInfo deviceInfo)
		{
			UnsubscribeFromEvents();
			ProtectedEventHandlerHelper.Publish(NotDetected, deviceInfo);
		}

		public void PublishNotSupported(IDeviceInfo deviceInfo)
		{
			UnsubscribeFromEvents();
			ProtectedEventHandlerHelper.Publish(NotSupported, deviceInfo);
		}

		public void PublishFailedFirmwareCheck(IDeviceInfo deviceInfo)
		{
			UnsubscribeFromEvents();
			ProtectedEventHandlerHelper.Publish(FailedFirmwareCheck, deviceInfo);
		}

		public void PublishAborted(IDeviceInfo deviceInfo)
		{
			UnsubscribeFromEvents();
			ProtectedEventHandlerHelper.Publish(Aborted, deviceInfo);
		}

		#region Attempt Timer

		public void StartAttemptTimer(int timeoutPeriod)
		{
			// The timer fires once: its first call comes after timeoutPeriod milliseconds, and a
			// period of Timeout.Infinite means it does not repeat.
			_attemptTimer = new Timer(AttemptExpired, this, timeoutPeriod, Timeout.Infinite);
		}

		public void StopAttemptTimer()
		{
			if (_attemptTimer != null)
			{
				_attemptTimer.Dispose();
				_attemptTimer = null;
			}
		}

		private void OnAttemptTimeout()
		{
			lock (_stateLock)
			{
				StopAttemptTimer();
				// This runs on a thread-pool thread, which is why it takes _stateLock.
				Change(new AttemptTimeoutState(), State.Param);
			}
		}

		private static void AttemptExpired(object state)
		{
			if (state != null)
			{
				((DeviceDetectorContext) state).OnAttemptTimeout();
			}
		}

		#endregion

		#endregion

		#region IDisposable Members

		/// <exclude/>
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only the attempt timer is released here.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				// disposing! dispose of managed resources.
				if (_attemptTimer != null)
				{
					_attemptTimer.Dispose();
					_attemptTimer = null;
				}
			}
		}

		#endregion

		private void SubscribeToEvents()
		{
			// Without a state, a Param or recognisers, nothing is wired, and UnsubscribeFromEvents
			// then has nothing to detach.
			if (State == null || State.Param == null || State.Param.Recognisers == null)
				return;

			foreach (var recogniser in State.Param.Recognisers)
			{
				recogniser.Recognised += OnRecognised;
				recogniser.NotSupported += OnNotSupported;
			}
			State.Param.Detector.Connection.EndOfConnection += OnEndOfConnection;
		}

		private void UnsubscribeFromEvents()
		{
			if (State == null || State.Param == null || State.Param.Recognisers == null)
				return;

			// If there is no connection, only the recogniser handlers are detached.
			State.Param.Detector.Connection?.EndOfConnection -= OnEndOfConnection;

			foreach (var recogniser in State.Param.Recognisers)
			{
				recogniser.Recognised -= OnRecognised;
				recogniser.NotSupported -= OnNotSupported;
			}
		}

		private void OnEndOfConnection(bool unexpected)
		{
			// A connection that closes normally causes no transition.
			if (unexpected)
			{
				lock (_stateLock)
				{
					Change(new UnexpectedEndOfConnectionState(), State.Param);
				}
			}
		}

		private void OnRecognised(IDeviceInfo deviceInfo)
		{
			lock (_stateLock)
			{
				// The recognised device is stored on the shared Param so that DetectedState can
				// read it.
				State.Param.DeviceInfo = deviceInfo;
				Change(new DetectedState(), State.Param);
			}
		}

		private void OnNotSupported(IDeviceInfo deviceInfo)
		{
			lock (_stateLock)
			{
				// Unlike OnRecognised, this does not copy the reported device info into Param.
				Change(new NotSupportedState(), State.Param);
			}
		}
	}
}
