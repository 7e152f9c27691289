/*
 * Holds one date's audit figures as settable properties with fixed defaults, and works out
 * DailyTotal from the stored totals instead of keeping it.
 */
using System;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller;

namespace QUADETOR.UI.Controller.CalcEngine
{
	/// <summary>
	/// Audit results for one calendar date. A Distance of -1 means no value has been set.
	/// </summary>
	public class LogSummary
	{
		/// <summary>
		/// Stores whatever is assigned, time of day included; HOSAudit assigns only the date part,
		/// which its date lookups rely on.
		/// </summary>
		private DateTime		_logDate = DateTime.MinValue;
		/// <summary>
		/// A summary for a day with no log keeps these defaults: property-carrying on the 60-hour
		/// rule set.
		/// </summary>
		private DriverTypeEnum	_driverType = DriverTypeEnum.PropertyCarrying;
		private RuleSetTypeEnum	_ruleset = RuleSetTypeEnum.US60Hour;
		private bool			_logExists = false;
		/// <summary>
		/// Stays false for days with no log, so in the weekly total such a day breaks the
		/// contiguous off-duty run.
		/// </summary>
		private bool			_isComplete = false;
		private TimeSpan		_drivingTotal = TimeSpan.Zero;
		private TimeSpan		_onDutyTotal = TimeSpan.Zero;
		private decimal			_distance = -1;
		private TimeSpan		_weeklyTotal = TimeSpan.Zero;
		/// <summary>
		/// Both off-duty spans stay zero unless a complete audit sets them; the partial audit never
		/// does.
		/// </summary>
		private TimeSpan		_offDutyStart = TimeSpan.Zero;
		private TimeSpan		_offDutyEnd = TimeSpan.Zero;

		public DateTime LogDate
		{
			get
			{
				return _logDate;
			}
			set
			{
				_logDate = value;
			}
		}
		public DriverTypeEnum DriverType
		{
			get
			{
				return _driverType;
			}
			set
			{
				_driverType = value;
			}
		}
		public RuleSetTypeEnum Ruleset
		{
			get
			{
				return _ruleset;
			}
			set
			{
				_ruleset = value;
			}
		}
		public bool LogExists
		{
			get
			{
				return _logExists;
			}
			set
			{
				_logExists = value;
			}
		}
		public bool IsComplete
		{
			get
			{
				return _isComplete;
			}
			set
			{
				_isComplete = value;
			}
		}
		public TimeSpan DrivingTotal
		{
			get
			{
				return _drivingTotal;
			}
			set
			{
				_drivingTotal = value;
			}
		}
		public TimeSpan OnDutyTotal
		{
			get
			{
				return _onDutyTotal;
			}
			set
			{
				_onDutyTotal = value;
			}
		}
		public decimal Distance
		{
			get
			{
				return _distance;
			}
			set
			{
				_distance = value;
			}
		}
		public TimeSpan	WeeklyTotal
		{
			get
			{
				return _weeklyTotal;
			}
			set
			{
				_weeklyTotal = value;
			}
		}
		public TimeSpan	OffDutyStart
		{
			get
			{
				return _offDutyStart;
			}
			set
			{
				_offDutyStart = value;
			}
		}
		public TimeSpan	OffDutyEnd
		{
			get
			{
				return _offDutyEnd;
			}
			set
			{
				_offDutyEnd = value;
			}
		}
		/// <summary>
		/// With no setter, this always follows the two stored totals.
		/// </summary>
		public TimeSpan DailyTotal
		{
			get
			{
				// The daily total is on-duty time plus driving time.
				return _onDutyTotal.Add(_drivingTotal);
			}
		}
	}
}
