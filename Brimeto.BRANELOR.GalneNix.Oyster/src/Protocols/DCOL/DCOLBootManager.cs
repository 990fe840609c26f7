using System;
using System.Collections.Generic;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
	/// <summary>
	/// Manages the DCOL boot process.
	/// </summary>
	public class DCOLBootManager:IDisposable
	{
		/// <summary>
		/// Occurs when boot starts.
		/// </summary>
		public event ProtectedEventHandler BootStart;

		/// <summary>
		/// Occurs when boot phase 1 starts.
		/// </summary>
		public event ProtectedEventHandler<int,IVersionInfo> BootPhase1;

		/// <summary>
		/// Occurs when login required check starts.
		/// </summary>
		public event ProtectedEventHandler LoginRequiredCheck;

		/// <summary>
		/// Occurs when login phase 1 starts.
		/// </summary>
		public event ProtectedEventHandler<ushort> LoginPhase1;

		/// <summary>
		/// Occurs when login phase 2 starts.
		/// </summary>
		public event ProtectedEventHandler<byte[]> LoginPhase2;

		/// <summary>
		/// Occurs when boot phase 2 starts.
		/// </summary>
		public event ProtectedEventHandler<Dictionary<DCOLRetOpt.OptionPageID,DCOLRetOpt.IOptionPage>> BootPhase2;

		/// <summary>
		/// Occurs when boot phase 3 starts.
		/// </summary>
		public event ProtectedEventHandler BootPhase3;

		/// <summary>
		/// Occurs when boot completes successfully.
		/// </summary>
		public event ProtectedEventHandler<IReceiverInfo,IReceiverCapabilities> BootComplete;

		/// <summary>
		/// Occurs when boot fails.
		/// </summary>
		public event ProtectedEventHandler BootFailed;

		/// <summary>
		/// Occurs when any other data is received.
		/// </summary>
		public event ProtectedEventHandler<IDCOLReceivedData> DataReceived;

		/// <summary>
		/// Gets or sets the context.
		/// </summary>
		/// <value>The context.</value>
		private DCOLBootManagerContext Context { get; set; }

		/// <summary>
		/// Starts the process of identifying the receiver and retrieving all needed information.
		/// </summary>
		public void Start()
		{
			// Starting always begins from DCOLBootStartState, and each call builds a new Context
			// that replaces any earlier one.
			DCOLBootManagerState state = new DCOLBootStartState();
			Context = new DCOLBootManagerContext();
			
			// All handlers are attached before Context.Change so that events raised once the first
			// state runs reach this manager's listeners. The On* methods are the handlers, so
			// their parameter lists must match the context's event types.
			Context.BootStart += OnBootStart;
			Context.BootPhase1 += OnBootPhase1;
			Context.LoginRequiredCheck += OnLoginRequiredCheck;
			Context.LoginPhase1 += OnLoginPhase1;
			Context.LoginPhase2 += OnLoginPhase2;
			Context.BootPhase2 += OnBootPhase2;
			Context.BootPhase3 += OnBootPhase3;
			Context.BootComplete += OnBootComplete;
			Context.BootFailed += OnBootFailed;
			
			DCOLBootManagerStateData data = new DCOLBootManagerStateData();
			// States get back to this manager through data.BootManager. DataReceived is not wired
			// to Context, so it is raised only through the public OnDataReceived.
			data.BootManager = this;
			Context.Change(state, data);
		}

		/// <summary>
		/// Stops the process of identifying the receiver.
		/// </summary>
		public void Stop()
		{
			// Stop does nothing before Start or after Stop or Dispose, so repeated calls have no
			// effect.
			if (Context == null)
			{
				return;
			}

			// Handlers are removed in reverse order of subscription. After this, events from the
			// context no longer reach this manager's listeners. Stop does not dispose the context.
			Context.BootFailed -= OnBootFailed;
			Context.BootComplete -= OnBootComplete;
			Context.BootPhase3 -= OnBootPhase3;
			Context.BootPhase2 -= OnBootPhase2;
			Context.LoginPhase2 -= OnLoginPhase2;
			Context.LoginPhase1 -= OnLoginPhase1;
			Context.LoginRequiredCheck -= OnLoginRequiredCheck;
			Context.BootPhase1 -= OnBootPhase1;
			Context.BootStart -= OnBootStart;

			// Once the reference is cleared, a later Dispose finds null and does not dispose this
			// context.
			Context = null;
		}

		/// <summary>
		/// Releases all resources used by this <see cref="Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.DCOLBootManager"/> object.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases all resources used by this <see cref="Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.DCOLBootManager"/> object.
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		/// <remarks>When called from Dispose(), <c>true</c> is passed into this method. When called from
		/// the finalizer, <c>false</c> is passed into this method. All subclasses must call
		/// this method from their finalizers passing <c>false</c> into this method. This gives
		/// non-finalizable subclasses a chance to force all finalizable instance variables into
		/// releasing their garbage before the garbage collector is allowed to run - there are
		/// circumstances (e.g. cyclic reference chains through instance variables) that may not
		/// be otherwise accurately detected.</remarks>
		private void Dispose(bool disposing)
		{
			// The finalizer path releases nothing, because Context is a managed object.
			if (!disposing)
			{
				return;
			}

			if (Context != null)
			{
				// The context is disposed with this manager's handlers still attached; only Stop
				// detaches them.
				Context.Dispose();
				Context = null;
			}
		}


		/// <summary>
		/// Raises the boot start event.
		/// </summary>
		public void OnBootStart()
		{
			ProtectedEventHandlerHelper.Publish(BootStart);
		}

		/// <summary>
		/// Raises the boot phase1 event.
		/// </summary>
		/// <param name="portID">The port identifier.</param>
		/// <param name="firmwareVersion">The firmware version.</param>
		public void OnBootPhase1(int portID,IVersionInfo firmwareVersion)
		{
			ProtectedEventHandlerHelper.Publish(BootPhase1,portID,firmwareVersion);
		}

		/// <summary>
		/// Raises the login required check event.
		/// </summary>
		public void OnLoginRequiredCheck()
		{
			ProtectedEventHandlerHelper.Publish(LoginRequiredCheck);
		}

		/// <summary>
		/// Raises the login phase1 event.
		/// </summary>
		/// <param name="receiverType">The receiver type.</param>
		public void OnLoginPhase1(ushort receiverType)
		{
			ProtectedEventHandlerHelper.Publish(LoginPhase1,receiverType);
		}

		/// <summary>
		/// Raises the login phase2 event.
		/// </summary>
		/// <param name="challengeData">The challenge data.</param>
		public void OnLoginPhase2(byte[] challengeData)
		{
			ProtectedEventHandlerHelper.Publish(LoginPhase2,challengeData);
		}

		/// <summary>
		/// Raises the boot phase2 event.
		/// </summary>
		/// <param name="receivedOptionsPages">The received options pages.</param>
		public void OnBootPhase2(Dictionary<DCOLRetOpt.OptionPageID,DCOLRetOpt.IOptionPage> receivedOptionsPages)
		{
			ProtectedEventHandlerHelper.Publish(BootPhase2,receivedOptionsPages);
		}

		/// <summary>
		/// Raises the boot phase3 event.
		/// </summary>
		public void OnBootPhase3()
		{
			ProtectedEventHandlerHelper.Publish(BootPhase3);
		}

		/// <summary>
		/// Raises the boot complete event.
		/// </summary>
		/// <param name="info">The information.</param>
		/// <param name="capabilities">The capabilities.</param>
		public void OnBootComplete(IReceiverInfo info,IReceiverCapabilities capabilities)
		{
			ProtectedEventHandlerHelper.Publish(BootComplete,info,capabilities);
		}

		/// <summary>
		/// Raises the boot failed event.
		/// </summary>
		public void OnBootFailed()
		{
			ProtectedEventHandlerHelper.Publish(BootFailed);
		}

		/// <summary>
		/// Raises the data received event.
		/// </summary>
		/// <param name="receivedData">The received data.</param>
		public void OnDataReceived(IDCOLReceivedData receivedData)
		{
			ProtectedEventHandlerHelper.Publish(DataReceived,receivedData);
		}
	}
}
