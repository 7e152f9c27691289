/*
 * A plain data holder for one duty-status interval: start time, duration, status, location and
 * ruleset, each read and written through a property with no checks.
 */
using System;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller;

namespace QUADETOR.UI.Controller.CalcEngine
{
	public class LogEventSummary
	{
		private DateTime _startTime = DateTime.MinValue;
		/// <summary>
		/// Starts at TimeSpan.MinValue rather than zero, so an unset duration is negative and
		/// compares below any real duration.
		/// </summary>
		private TimeSpan _duration = TimeSpan.MinValue;
		private DutyStatusEnum _dutyStatus;
		private string _location;
		private RuleSetTypeEnum _ruleset;

		public DateTime StartTime
		{
			get
			{
				return _startTime;
			}
			set
			{
				_startTime = value;
			}
		}

		public DutyStatusEnum	DutyStatus
		{
			get
			{
				return _dutyStatus;
			}
			set
			{
				_dutyStatus = value;
			}
		}

		public TimeSpan	Duration
		{
			get
			{
				return _duration;
			}
			set
			{
				_duration = value;
			}
		}

		public string Location
		{
			get
			{
				return _location;
			}
			set
			{
				_location = value;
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
	}
}
