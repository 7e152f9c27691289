using System;
using System.Collections.Generic;

namespace GARTEDOR.LogChecker.CalcEngine
{
	///<summary>
	///Encapsulation of Hours of Service business logic, to calculate remaining hours (compliance).
	///</summary>
	public abstract class RulesetBase : IHosRulesetCalcEngine
	{
		/// <summary>
		/// Subclasses must assign these in Initialize before any event is processed; a TimeSpan
		/// left unset stays zero and an int stays 0.
		/// </summary>
		protected TimeSpan DAILY_DRIVE_TIME_ALLOWED;
		protected TimeSpan DAILY_DUTY_TIME_ALLOWED;
		protected TimeSpan WEEKLY_DUTY_TIME_ALLOWED;
		protected TimeSpan DAILY_OFFDUTY_HOURS_FOR_RESET;
		protected TimeSpan WEEKLY_OFFDUTY_HOURS_FOR_RESET;
		protected int WEEKLY_DUTY_PERIOD_DAYS;
		protected abstract void ProcessOnDuty(TimeSpan length);
		protected abstract void ProcessOffDuty(TimeSpan length);
		protected abstract void ProcessSleepDuty(TimeSpan length);
		protected abstract void ProcessDriveDuty(TimeSpan length);
		protected abstract void CalculateDailyReset(TimeSpan length);
		protected abstract void CalculateWeeklyReset(TimeSpan length);
		public abstract void WeeklyDutySummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection);
		public abstract void DailyDutySummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection);
		public abstract void DailyDriveSummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection);
		// calculated at time of use (via Initialize() and ProcessOnDuty(), ProcessDriveDuty()) 
		protected HoursOfServiceSummary Summary { get; set; }
		// cloned copy of Summary at time of last duty status update
		protected HoursOfServiceSummary PreviousSummary { get; set; }
		/// <summary>
		/// Keyed by calendar date (time of day stripped) and holds the on-duty plus driving time
		/// logged on that date, used to rebuild the weekly total.
		/// </summary>
		private Dictionary<DateTime, DailyDutyTotal> DutyTotalsByDate { get; set; }
		internal RulesetBase()
		{
		}
		public virtual void Initialize(TimeSpan weeklyDutyTotal, bool isShortHaulExceptionAllowed, bool isTeamDriverPresent, bool is8HourDrivingRuleEnabled, bool is34HourResetRuleEnabled)
		{
			Summary = new HoursOfServiceSummary();
			Summary.WeeklyDutyTimeAccumulated = weeklyDutyTotal;
			DutyTotalsByDate = new Dictionary<DateTime, DailyDutyTotal>();
		}
		///<summary>
		///Set the number of hours that the specified duty status was active, to determine
		///whether the status has exceeded any rule allowances / law constraints.
		///</summary>
		///<param name="dutyTimestamp">The timestamp when the duty status event occurred</param>
		///<param name="dutyStatus">Off Duty, On Duty, Sleeper, or Driving</param>
		///<param name="dutyLength">The length of time (as a timespan) that the duty status was active</param>
		///<param name="ruleset">Rule set that is applied for this duty event (US or Canada rules)</param>
		public HoursOfServiceSummary CheckDutyStatusDuration(DateTime dutyTimestamp, DutyStatusEnum dutyStatus, TimeSpan dutyLength, RuleSetTypeEnum ruleset)
		{
			// clone our current dataset so that the calculation runs, but it does not get saved.
			var dsClone = (HoursOfServiceSummary)Summary.Clone();
			// PreviousSummary may still be null before the second event, so the clone is taken
			// only when one exists.
			var prevDsClone = (PreviousSummary == null) ? null : (HoursOfServiceSummary)PreviousSummary.Clone();

			var dailyDutyTotalTemp = TimeSpan.Zero;
			// The day total is copied out because EndOfDutyStatusUpdate adds to the dictionary
			// entry for this date, which would otherwise keep the trial amount.
			if (DutyTotalsByDate.ContainsKey(dutyTimestamp.Date))
			{
				var ddt = DutyTotalsByDate[dutyTimestamp.Date].Amount;
				dailyDutyTotalTemp = new TimeSpan(ddt.Days, ddt.Hours, ddt.Minutes, ddt.Seconds);
			}

			// This runs the full update, including any generated off-duty days, and then every
			// change to the two summaries is rolled back.
			var result = EndOfDutyStatusUpdate(dutyTimestamp, dutyStatus, dutyLength, ruleset);

			// put back the original data
			Summary = dsClone;
			PreviousSummary = prevDsClone;

			// Only the entry for this date is put back. If the date had no entry before, it now
			// holds zero rather than being absent, and entries added for generated off-duty days
			// remain.
			AssignDailyDutyTotal(dutyTimestamp, dailyDutyTotalTemp);

			return result;
		} // CheckDutyStatusDuration 

		///<summary>
		///Call at the end of a duty status event, to update hours calculation
		///as of that given timestamp (end of duty state).
		///</summary>
		///<param name="dutyTimestamp">Timestamp, end of duty status</param>
		///<param name="dutyStatus">Off Duty, Sleeper, On Duty, Driving</param>
		///<param name="dutyLength">Timespan (duration) of time in given duty status</param>
		///<param name="ruleset">Rule set that is applied for this duty event (US or Canada rules)</param>
		public HoursOfServiceSummary EndOfDutyStatusUpdate(DateTime dutyTimestamp, DutyStatusEnum dutyStatus, TimeSpan dutyLength, RuleSetTypeEnum ruleset)
		{
			// The original timestamp and length are kept because the off or sleeper merge below
			// replaces both with the combined values.
			var dsDutyTimestamp = dutyTimestamp;
			var dsDutyLength = dutyLength;
			if (Summary == null)
				throw new NotSupportedException("Initialize must be called before use.");
			if (Summary.ValidityTimestamp != DateTime.MinValue)
			{
				// Events must arrive in nondecreasing timestamp order; an equal timestamp is
				// accepted.
				if (Summary.ValidityTimestamp.CompareTo(dutyTimestamp) > 0)
					throw new ApplicationException(String.Format("Log event for '{0}' processed out of sequence", dutyTimestamp));

				// if a duty status was not included in the log, we automatically generate an OFF DUTY entry
				var datespan = dutyTimestamp.Subtract(Summary.ValidityTimestamp);
				// Gaps of more than a whole day are filled with 24-hour off-duty events at each
				// midnight after the last valid date. A gap of 2.5 days gives 2 filler days, and a
				// gap of exactly one day gives none.
				if (datespan.TotalDays > 1)
				{
					var daysToAdd = (int)datespan.TotalDays;
					var offDuration = new TimeSpan(24, 0, 0);
					var dtMissingReference = Summary.ValidityTimestamp.Date;
					for (var cnt = 1; cnt <= daysToAdd; cnt++)
					{
						var missingStatusDay = dtMissingReference.AddDays(cnt);
						// The recursive call sets ValidityTimestamp to each filler midnight, so
						// the last filler is never later than this event.
						EndOfDutyStatusUpdate(missingStatusDay, DutyStatusEnum.OFF, offDuration, ruleset);
					}
				}

				// sleeper berth processing - determine if duty statuses that occurred prior to this should recalculate
				// sleeper (split-sleep) combinations and reset/update counters.
				var isNewDutyStatusTracking = true;
				if ((dutyStatus == DutyStatusEnum.OFF) || (dutyStatus == DutyStatusEnum.SLP))
				{
					// Two back-to-back off-duty or sleeper events are merged into one longer
					// period. The state is rewound to the snapshot taken before the first one and
					// the combined length is replayed. For example, 3 h OFF followed by 6 h OFF is
					// replayed as a single 9 h OFF that starts at the first timestamp.
					if ((Summary.RecentDutyStatus == dutyStatus) && PreviousSummary != null && PreviousSummary.RecentDutyTimestamp != DateTime.MinValue)
					{
						dutyLength = Summary.RecentDutyLength.Add(dutyLength);
						dutyTimestamp = Summary.RecentDutyTimestamp;
						var dsShortHaul = Summary.IsShortHaulExceptionAvailable;
						var dsLogStart = Summary.LogStartTimestamp;
						var dsDeferral = Summary.CanadaDeferralType;
						// Rewinding would also undo log-level settings made by PrepareStartOfLog
						// between the two events, so those three values are carried over from the
						// current state.
						Summary = (HoursOfServiceSummary)PreviousSummary.Clone();
						Summary.IsShortHaulExceptionAvailable = dsShortHaul;
						Summary.LogStartTimestamp = dsLogStart;
						Summary.CanadaDeferralType = dsDeferral;
						isNewDutyStatusTracking = false;
					}
				} // if

				// Under US Federal rules, at the beginning of each new log we will reset the log
				// date drive and total duty time accumulations. Canadian regulations require
				// the log date counters to keep processing (up to a total of 24 hours over
				// multiple log sheets) as part of the deferral rule. The Canadian Deferral is 
				// now handled by the law specific code in a subclass.
				var hasNewLogBeenProcessed = false;
				if (PreviousSummary != null)
				{
					// A later LogStartTimestamp than the snapshot's means PrepareStartOfLog has
					// started a new log since the previous event.
					if (Summary.LogStartTimestamp.CompareTo(PreviousSummary.LogStartTimestamp) > 0)
					{
						hasNewLogBeenProcessed = true;
					}
				}

				// The snapshot is refreshed only when no merge took place, so a third consecutive
				// off or sleeper event still rewinds to the state before the whole run.
				if (isNewDutyStatusTracking)
					PreviousSummary = (HoursOfServiceSummary)Summary.Clone();

				// when we have moved to a new calendar day, initialize the total duty amount for the previous days
				if (dsDutyTimestamp.Date.CompareTo(Summary.RecentDutyTimestamp.Date) > 0)
				{
					InitializeWeeklyDutyTotal(dsDutyTimestamp);
				}

				// The log-date counters are cleared only after the snapshot above is taken, so the
				// snapshot keeps the previous log's totals.
				if (hasNewLogBeenProcessed)
				{
					Summary.LogDateDriveTimeAccumulated = TimeSpan.Zero;
					Summary.LogDateDutyTimeAccumulated = TimeSpan.Zero;
				}
			} // if 

			if ((dutyStatus == DutyStatusEnum.ON) || (dutyStatus == DutyStatusEnum.DRV))
			{
				// Only on-duty and driving time counts toward the daily totals, and it is charged
				// to the start date of the event; a merge never changes this because the merge
				// applies only to off and sleeper events.
				IncrementDailyDutyTotal(dutyTimestamp, dsDutyLength);
			}

			// The original end timestamp is stored so that the next event's order check and gap
			// check compare against the real event time.
			Summary.ValidityTimestamp = dsDutyTimestamp;

			ProcessEndOfStatus(dutyTimestamp, dutyStatus, dutyLength, ruleset);

			return Summary;
		} // EndOfDutyStatusUpdate 

		///<summary>
		///First date of the audit period that ends on the given date.
		///</summary>
		public virtual DateTime DateOfAuditPeriodStart(DateTime fromEndingDate)
		{
			// This covers a period of WEEKLY_DUTY_PERIOD_DAYS days that includes both ends. With
			// 14 days and an end date of the 20th, the start is the 7th.
			return fromEndingDate.AddDays((WEEKLY_DUTY_PERIOD_DAYS - 1) * -1);
		}

		///<summary>
		///Last date of the audit period that starts on the given date.
		///</summary>
		public DateTime DateOfAuditPeriodEnd(DateTime fromStartingDate)
		{
			return fromStartingDate.AddDays(WEEKLY_DUTY_PERIOD_DAYS - 1);
		}

		///<summary>
		///Read-only access to current duty state information 
		///</summary>
		public HoursOfServiceSummary DutySummary { get { return Summary; } }
		///<summary>
		///Prepare Hours of Service values at the start of a log.
		///</summary>
		///<param name="logDate">Log being processed</param>
		///<param name="isTodaysLog">True if this log is today's log</param>
		///<param name="hasReturnedToWorkLocation">True if this log required a return to the work location for the drive/duty limit extensions to apply</param>
		///<param name="isShortHaulExceptionUsed">True if the log used any or all of the shorthaul duty and drive limits</param>
		///<param name="deferralType">Canadian deferral rule - day one or day two</param>
		///<param name="weeklyResetStartTimestamp">Timestamp of the start of the off-duty period that was used to reset the weekly cycle</param>
		///<param name="isWeeklyResetUsed">True if an off-duty period was used to reset the weekly cycle</param>
		///<param name="isWeeklyResetUsedOverridden">True if the weekly cycle reset was overridden</param>
		///<param name="isHaulingExplosives">True if the log was marked as hauling explosives</param>
		public virtual void PrepareStartOfLog(DateTime logDate, Boolean isTodaysLog, Boolean hasReturnedToWorkLocation, bool isShortHaulExceptionUsed, CanadaDeferralTypeEnum deferralType, DateTime weeklyResetStartTimestamp, bool isWeeklyResetUsed, bool isWeeklyResetUsedOverridden, bool isHaulingExplosives)
		{
			Summary.LogStartTimestamp = logDate;
			// Before any 24-hour off-duty period has been recorded, the day before the first log
			// is taken as the most recent one.
			if (Summary.Recent24HourOffDutyPeriod == DateTime.MinValue)
			{
				Summary.Recent24HourOffDutyPeriod = logDate.AddDays(-1);
			}
		}

		///<summary>
		///Fetch Hours of Service values at the end of a log.
		///</summary>
		///<param name="logDate">Log being processed - the log which is about to end</param>
		///<param name="isShortHaulExceptionUsed">True if the log used any or all of the shorthaul duty and drive limits</param>
		///<param name="weeklyResetStartTimestamp">Timestamp of the start of the off-duty period that was used to reset the weekly cycle</param>
		///<param name="isWeeklyResetUsed">True if an off-duty period was used to reset the weekly cycle</param>
		public virtual void FetchAtEndOfLog(DateTime logDate, out bool isShortHaulExceptionUsed, out DateTime weeklyResetStartTimestamp, out bool isWeeklyResetUsed)
		{
			isShortHaulExceptionUsed = false;
			weeklyResetStartTimestamp = DateTime.MinValue;
			isWeeklyResetUsed = false;
		}

		///<summary>
		/// Calculate time remaining to drive based on the daily drive, daily duty and weekly duty limits
		///</summary> 
		public virtual TimeSpan CalculateDriveTimeRemaining(HoursOfServiceSummary summary)
		{
			var driveTimeRemain = TimeSpan.Zero;

			TimeSpan dtTimeUsed, dtTimeAvail;
			int dtTimeAllowedHours;
			string dtRegulation;
			DailyDriveSummary(summary, out dtTimeUsed, out dtTimeAvail, out dtTimeAllowedHours, out dtRegulation);

			TimeSpan dTimeUsed, dTimeAvail;
			int dTimeAllowedHours;
			string dRegulation;
			DailyDutySummary(summary, out dTimeUsed, out dTimeAvail, out dTimeAllowedHours, out dRegulation);

			TimeSpan wTimeUsed, wTimeAvail;
			int wTimeAllowedHours;
			string wRegulation;
			WeeklyDutySummary(summary, out wTimeUsed, out wTimeAvail, out wTimeAllowedHours, out wRegulation);

			// single switch to keep all regulations in a consistent state
			driveTimeRemain = dtTimeAvail;
			// The smallest of the three remaining amounts applies, and a negative result is raised
			// to zero.
			if (dTimeAvail.CompareTo(driveTimeRemain) < 0) driveTimeRemain = dTimeAvail;
			if (wTimeAvail.CompareTo(driveTimeRemain) < 0) driveTimeRemain = wTimeAvail;
			if (driveTimeRemain.CompareTo(TimeSpan.Zero) < 0) driveTimeRemain = TimeSpan.Zero;

			return driveTimeRemain;
		}
		///<summary>
		/// Calculate time remaining before driver needs to take a rest break
		///</summary> 
		public virtual TimeSpan CalculateRestBreakTimeRemaining(HoursOfServiceSummary summary)
		{
			TimeSpan timeUsed, timeAvail;
			int timeAllowedHours;
			string regulation;
			DailyDriveRestBreakSummary(summary, out timeUsed, out timeAvail, out timeAllowedHours, out regulation);

			return timeAvail;
		}
		///<summary>
		///Execute any required state changes when transitioning from one ruleset to another.
		///</summary>
		///<param name="oldRuleset">The old ruleset.</param>
		///<param name="newRuleset">The new ruleset.</param>
		protected virtual void ProcessRulesetTransition(RuleSetTypeEnum oldRuleset, RuleSetTypeEnum newRuleset)
		{
			// default implementation does nothing
		}

		///<summary>
		///Calculates Time Until Rest Break Required
		///</summary>
		///<param name="summary">The hours of service current summary data.</param>
		///<param name="used">Used time</param>
		///<param name="avail">Available time</param>
		///<param name="allowedHours">Allowed hours</param>
		///<param name="regulatorySection">The regulatory section.</param>
		public virtual void DailyDriveRestBreakSummary(HoursOfServiceSummary summary, out TimeSpan used, out TimeSpan avail, out int allowedHours, out string regulatorySection)
		{
			// The base class has no rest-break rule. MinValue and -1 mark the values as not
			// applicable, so CalculateRestBreakTimeRemaining returns TimeSpan.MinValue unless a
			// subclass overrides this.
			used = TimeSpan.MinValue;
			avail = TimeSpan.MinValue;
			allowedHours = -1;
			regulatorySection = null;
		}
		private void ProcessEndOfStatus(DateTime dutyTimestamp, DutyStatusEnum dutyStatus, TimeSpan dutyLength, RuleSetTypeEnum ruleset)
		{
			Summary.RecentDutyTimestamp = dutyTimestamp;
			Summary.RecentDutyStatus = dutyStatus;
			Summary.RecentDutyLength = dutyLength;

			// The transition hook is called only when the ruleset actually changes, never on the
			// first event, when the recent ruleset is still Null.
			if ((Summary.RecentDutyRuleset != RuleSetTypeEnum.Null) && (Summary.RecentDutyRuleset != ruleset))
			{
				ProcessRulesetTransition(Summary.RecentDutyRuleset, ruleset);
			}
			Summary.RecentDutyRuleset = ruleset;
			
			switch (dutyStatus)
			{
				case DutyStatusEnum.OFF: ProcessOffDuty(dutyLength); break;
				case DutyStatusEnum.SLP: ProcessSleepDuty(dutyLength); break;
				case DutyStatusEnum.DRV: ProcessDriveDuty(dutyLength); break;
				case DutyStatusEnum.ON: ProcessOnDuty(dutyLength); break; 
			}
		}

		protected void ResetDailyDutyTotals()
		{
			DutyTotalsByDate = new Dictionary<DateTime, DailyDutyTotal>();
		}

		/// <summary>
		/// Keeps only the entry for the date of the most recent event, so that day's on-duty time
		/// still counts after a cycle switch.
		/// </summary>
		protected void ResetDailyDutyTotalsExceptCurrent()
		{
			var today = Summary.RecentDutyTimestamp.Date;
			DailyDutyTotal todayValue = null;
			if (DutyTotalsByDate.ContainsKey(today))
			{
				todayValue = DutyTotalsByDate[today];
			}
			DutyTotalsByDate = new Dictionary<DateTime, DailyDutyTotal>();
			if (todayValue != null)
			{
				DutyTotalsByDate[today] = todayValue;
			}
		}

		private void IncrementDailyDutyTotal(DateTime dutyTimestamp, TimeSpan dutyLength)
		{
			var dutyDate = dutyTimestamp.Date;
			if (!DutyTotalsByDate.ContainsKey(dutyDate))
			{
				DutyTotalsByDate[dutyDate] = new DailyDutyTotal();
			}
			DutyTotalsByDate[dutyDate].Amount = DutyTotalsByDate[dutyDate].Amount + dutyLength;
		}

		private void AssignDailyDutyTotal(DateTime dutyTimestamp, TimeSpan dutyLength)
		{
			var dutyDate = dutyTimestamp.Date;
			DutyTotalsByDate[dutyDate] = new DailyDutyTotal(dutyLength);
		}

		private void InitializeWeeklyDutyTotal(DateTime dutyTimestamp)
		{
			var dutyAmount = TimeSpan.Zero;
			var reference = dutyTimestamp.Date;
			// Sums the WEEKLY_DUTY_PERIOD_DAYS - 1 days before the given date and leaves out that
			// date itself. With 7 days, this covers the 6 previous dates.
			for (var i = 1; i < WEEKLY_DUTY_PERIOD_DAYS; i++)
			{
				reference = reference.AddDays(-1);
				if (DutyTotalsByDate.ContainsKey(reference))
				{
					dutyAmount += DutyTotalsByDate[reference].Amount;
				}
			}
			Summary.WeeklyDutyTimeAccumulated = dutyAmount;
		}

		private class DailyDutyTotal
		{
			internal DailyDutyTotal()
			{
				Amount = TimeSpan.Zero;
			}
			internal DailyDutyTotal(TimeSpan amt)
			{
				Amount = amt;
			}
			internal TimeSpan Amount { get; set; }
		}
	}
}
