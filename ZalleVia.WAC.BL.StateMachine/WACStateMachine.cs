using System;
using System.Windows.Input;
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.BL.StateMachine
{
	/// <summary>
	/// Enum of the operational mode states
	/// </summary>
	public enum OperationalModes
	{
		/// <summary>
		/// User Mode
		/// </summary>
		UserMode = 0,
		/// <summary>
		/// Flash Mode
		/// </summary>
		FWUpgrade
	}

	/// <summary>
	/// Enum of the different wac states
	/// </summary>
	public enum WACStates
	{
		/// <summary>
		/// Connected - Default Value
		/// </summary>
		Connected = 0,

		/// <summary>
		/// Connecting
		/// </summary>
		Connecting,

		/// <summary>
		/// Cancelling Operation
		/// </summary>
		CancellingOperation,

		/// <summary>
		/// Disconnected
		/// </summary>
		Disconnected,

		/// <summary>
		/// Disconnecting
		/// </summary>
		Disconnecting
	}

	/// <summary>
	/// Enumeration of baseband state
	/// </summary>
	public enum BasebandStates
	{
		/// <summary>
		/// WiHD is on
		/// </summary>
		WiHDOn = 0,
		/// <summary>
		/// WiHD is off
		/// </summary>
		WiHDOff,
		/// <summary>
		/// Transition state 
		/// </summary>
		InTransition
	}

	/// <summary>
	/// Enumeration of child states of WiHDOn 
	/// </summary>
	public enum WiHDOnSubStates
	{		
		/// <summary>
		/// Associated
		/// </summary>
		Associated = 0,
		/// <summary>
		/// NotAssociated
		/// </summary>
		NotAssociated
	}

	/// <summary>
	/// Class to hold different states of the WAC State.
	/// </summary>
	public sealed class WacStateMachine
	{
		#region Variables
		/// <summary>
		/// A static instance of the the class
		/// </summary>
		private static readonly WacStateMachine singleton = new WacStateMachine();

		/// <summary>
		/// Operational Mode internal variable
		/// </summary>
		private OperationalModes? _operationalMode;

		/// <summary>
		/// WAC State internal variable
		/// </summary>
		private WACStates? _wacState;

		/// <summary>
		/// Baseband State internal variable
		/// </summary>
		private BasebandStates? _basebandStates;

		/// <summary>
		/// WiHDOnSub state internal variable
		/// </summary>
		private WiHDOnSubStates? _wiHDOnSubState;
		#endregion

		#region Events
		/// <summary>
		/// Despite its name, this event reports BasebandState changes, passing the new value and
		/// then the old one.
		/// </summary>
		public event System.Action<BasebandStates?, BasebandStates?> DisconnectSubStateChanged;   
		/// <summary>
		/// Every handler receives the new value first and the previous value second; either may be
		/// null.
		/// </summary>
		public event System.Action<WACStates?, WACStates?> WacStateChanged;
		public event System.Action<WiHDOnSubStates?, WiHDOnSubStates?> WiHDOnSubStatesChanged;
		public event System.Action<OperationalModes?, OperationalModes?> OperationalModeChanged;
		#endregion
		#region Constructor
		/// <summary>
		/// Static constructor to initialized static members of the class.
		/// </summary>
		static WacStateMachine()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="WacStateMachine"/> class.
		/// </summary>
		private WacStateMachine()
		{
			// Goes through the setter, so the first change from null to UserMode is logged,
			// refreshes commands and fires OperationalModeChanged; no handler can be attached yet
			// because the instance is still being built.
			OperationalMode = OperationalModes.UserMode;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Instance of the class
		/// </summary>
		public static WacStateMachine Instance
		{
			get
			{
				// Created once by the static field initializer; the empty static constructor keeps
				// that creation from happening before the first use of the type.
				return singleton;
			}
		}

		/// <summary>
		/// Operational mode Value
		/// </summary>
		public OperationalModes? OperationalMode
		{
			get
			{
				return _operationalMode;
			}

			set
			{
				// Nullable comparison: null differs from any value, so setting null after a value,
				// or a value after null, counts as a change; setting the same value again does
				// nothing.
				if(_operationalMode != value)
				{                    
					var oldOperationalMode = _operationalMode;
					// The field is updated before commands are refreshed and listeners run, so
					// CanExecute checks and handlers read the new value through the property.
					_operationalMode = value;

					RefreshCommands();
					LogHelpers.LogVerbose(string.Format("_operationalMode New: {0} Old {1}", value, oldOperationalMode));

					FireOperationalModeChanged(value, oldOperationalMode);
				}
			}
		}
		
		/// <summary>
		/// WAC State Value.
		/// </summary>
		public WACStates? WACState
		{
			get
			{
				return _wacState;
			}

			set
			{
				if(_wacState != value)
				{
					var oldState = _wacState;
					_wacState = value;

					RefreshCommands();
					LogHelpers.LogVerbose(string.Format("WACState New: {0} Old {1}", value, oldState));

					FireWacStateChanged(value, oldState);
				}
			}
		}

		/// <summary>
		/// Baseband main state
		/// </summary>
		public BasebandStates? BasebandState
		{
			get { return _basebandStates; }
			set
			{
				if(_basebandStates != value)
				{
					var oldState = _basebandStates;
					// Leaving WiHDOn (including to null) forces WiHDOnSubState to null first, so
					// listeners see the sub-state change before the baseband change, and a
					// sub-state never survives outside WiHDOn.
					_basebandStates = value;

					//Clear the baseband substates on exiting baseband on state
					if(_basebandStates != BasebandStates.WiHDOn)
						WiHDOnSubState = null;

					RefreshCommands();
					LogHelpers.LogVerbose(string.Format("BasebandState New: {0} Old {1}", value, oldState));

					FireDisconnectSubStateChanged(value, oldState);
				}
			}
		}

		/// <summary>
		/// WiHDOn state
		/// </summary>
		public WiHDOnSubStates? WiHDOnSubState		
		{
			get { return _wiHDOnSubState; }
			set
			{
				if(_wiHDOnSubState != value)
				{
					var oldState = _wiHDOnSubState;
					_wiHDOnSubState = value;

					RefreshCommands();
					LogHelpers.LogVerbose(string.Format("WiHDOnSubState New: {0} Old {1}", value, oldState));
					FireWiHDOnSubStatesChanged(value, oldState);
				}
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Refresh the commands.
		/// </summary>
		private void RefreshCommands()
		{
			// InvalidateRequerySuggested must run on the UI thread to make WPF re-evaluate
			// CanExecute; Dispatch is called with false, as on every property change here.
			Action action = CommandManager.InvalidateRequerySuggested;
			// This call will refresh the commands on the UI thread.
			action.Dispatch(false);
		}

		/// <summary>
		/// Clears all States
		/// </summary>
		public void Clear()
		{
			// Operational mode is not reset, so a cleared machine keeps its last mode. The order
			// matters: WACState fires first, then BasebandState, which nulls the sub-state itself,
			// so the last line only acts if the sub-state was set while baseband was on.
			WACState = null;
			BasebandState = null;
			WiHDOnSubState = null;
		}
		
		/// <summary>
		/// Fires the disconnect substate changed event
		/// </summary>
		/// <param name="state">The new state.</param>
		/// <param name="oldState">The old state.</param>
		private void FireDisconnectSubStateChanged(BasebandStates? state, BasebandStates? oldState)
		{
			// Each Fire helper passes the same two flags, so all four events are raised the same
			// way.
			DisconnectSubStateChanged.Fire<BasebandStates?, BasebandStates?>(state, oldState, true, false);
		}

		/// <summary>
		/// Fires the WAC main state changed event
		/// </summary>
		/// <param name="state">The new state.</param>
		/// <param name="oldState">The old state.</param> 
		private void FireWacStateChanged(WACStates? state, WACStates? oldState)
		{
			WacStateChanged.Fire<WACStates?, WACStates?>(state, oldState, true, false);
		}

		/// <summary>
		/// Fires the WiHDOnSubStates changed event
		/// </summary>
		/// <param name="state">The new state.</param>
		/// <param name="oldState">The old state.</param>
		private void FireWiHDOnSubStatesChanged(WiHDOnSubStates? state, WiHDOnSubStates? oldState)
		{
			WiHDOnSubStatesChanged.Fire<WiHDOnSubStates?, WiHDOnSubStates?>(state, oldState, true, false);
		}

		/// <summary>
		/// Fires the event updating operation mode
		/// </summary>
		/// <param name="state">The new state.</param>
		/// <param name="oldState">The old state.</param>
		private void FireOperationalModeChanged(OperationalModes? state, OperationalModes? oldState)
		{
			OperationalModeChanged.Fire<OperationalModes?, OperationalModes?>(state, oldState, true, false);
		}
		#endregion
	}
}
