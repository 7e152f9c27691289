using System;
using System.Collections.Generic;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Utility;

namespace QUADETOR.UI.Controller.CalcEngine
{
	/// <summary>
	/// Works out daily driving and on-duty totals, plus weekly totals with a 34-hour rest reset.
	/// </summary>
	internal class HOSAudit
	{
		/// <summary>
		/// Contiguous off-duty hours at or above this value clear the weekly total built up so far.
		/// </summary>
		private static readonly decimal WEEKLY_TOTAL_RESET_HOUR_THRESHOLD = 34.0M;

		public HOSAudit()
		{
		}

		/// <summary>
		/// Returns one summary per calendar day from the oldest log to the newest, newest first.
		/// Days with no log still get a summary with LogExists false. The caller's list is sorted
		/// in place.
		/// </summary>
		public System.Collections.Generic.List<LogSummary> PerformCompleteAudit(User user, System.Collections.Generic.List<EmployeeLog> logList, DateTime currentClockTime)
		{
			// Dictionary to return collection of LogSummary on parameter logList start to end date, 
			// in case there are gaps and no log logged for a particular date, LogDetail is null.
			System.Collections.Generic.Dictionary<DateTime, LogSummary> logSummaries = new System.Collections.Generic.Dictionary<DateTime, LogSummary>();
			LogSummary logSummary = null;

			DateTime empLogEndDate = DateTime.MinValue;

			// for this to work in the calculations below, the log list must be sorted from lower to higher date
			if ( logList.Count > 0 )
			{
				logList.Sort(new LogComparer(LogComparer.SortDirection.Ascending));

				DateTime empLogStartDate = logList[0].LogDate.Date;
				empLogEndDate = logList[logList.Count - 1].LogDate.Date;
				EmployeeLog log;

				for ( DateTime auditDate = empLogStartDate; auditDate.CompareTo(empLogEndDate) <= 0; auditDate = auditDate.AddDays(1.0) )
				{
					log = EmployeeLogUtilities.FindLog(auditDate, logList);
					logSummary = Audit(log, auditDate, currentClockTime, true);
						
					// Keys are added in ascending date order. The reverse step below depends on
					// the dictionary giving values back in the order they were added.
					logSummaries[auditDate] = logSummary;
				}
			}

			// now loop through the just created summaries to calculate on-duty weekly totals
			// and add back the logs to a collection in order of most recent date to earliest date
			foreach ( LogSummary summary in logSummaries.Values )
			{
				// Weekly totals are worked out only for the most recent day. Older summaries keep
				// a WeeklyTotal of zero.
				if ( summary.LogDate == empLogEndDate )
				{
					CalculateWeeklyTotals(user, logSummaries, summary);
				}
			}
				
			// add the values back into a collection in reverse order from which we initialliy pulled them
			System.Collections.Generic.List<LogSummary> logSummariesFromMostRecentToOldest = new System.Collections.Generic.List<LogSummary>();
			foreach ( LogSummary logSumm in logSummaries.Values )
			{
				logSummariesFromMostRecentToOldest.Add(logSumm);
			}
			logSummariesFromMostRecentToOldest.Reverse();

			return logSummariesFromMostRecentToOldest;
		}

		/// <summary>
		/// Audits the day given and the 7 days before it, newest first. Reset totals are not
		/// calculated, and no real clock time is used.
		/// </summary>
		public System.Collections.Generic.List<LogSummary> PerformPartialAudit(	User user,
			System.Collections.Generic.List<EmployeeLog> logList,
			DateTime currentHomeTerminalTime )
		{
			// Dictionary to return collection of LogSummary on parameter logList start to end date, 
			// in case there are gaps and no log logged for a particular date, LogDetail is null.
			System.Collections.Generic.List<LogSummary> reverseChronologicalLogSummaries = new System.Collections.Generic.List<LogSummary>();
			LogSummary logSummary = null;
			int daysBack = 7;
			DateTime dateBack = currentHomeTerminalTime.AddDays(daysBack * -1);
				
			for ( int i = daysBack; i >= 0; i-- )
			{
				DateTime auditDate = dateBack.AddDays(i);
				EmployeeLog log = EmployeeLogUtilities.FindLog(auditDate, logList);
				logSummary = Audit(log, auditDate, DateTime.MinValue, false);
				reverseChronologicalLogSummaries.Add(logSummary);
			}
			return reverseChronologicalLogSummaries;
		}

		LogSummary Audit(EmployeeLog empLog, DateTime auditDate, DateTime currentClockTime, bool calcDailyResetTotals)
		{
			LogSummary logSummary = new LogSummary();
			logSummary.LogDate = auditDate.Date;
			if ( empLog != null )
			{
				DateTime logDate = empLog.LogDate.Date;
				DateTime currentCalcTime = DateTime.MinValue;

				// Only the log for the clock's own date is measured up to the current time. Other
				// days use MinValue.
				if ( currentClockTime.Date.CompareTo(logDate) == 0 )
				{
					// only if we are auditing the current days log - only the current days log is using the real/current time for calculations
					currentCalcTime = currentClockTime;
				}

				logSummary.LogExists = true;
				logSummary.IsComplete = IsLogComplete(empLog);
				logSummary.Distance = empLog.TotalLogDistance + empLog.MobileDerivedDistance();
				logSummary.DrivingTotal = EmployeeLogUtilities.CalculateLogEventTotal(empLog, DutyStatusEnum.Driving, currentCalcTime);
				logSummary.OnDutyTotal = EmployeeLogUtilities.CalculateLogEventTotal(empLog, DutyStatusEnum.OnDuty, currentCalcTime);
				logSummary.DriverType = empLog.DriverType;
				logSummary.Ruleset = empLog.Ruleset;
				// Filled in later by CalculateWeeklyTotals.
				logSummary.WeeklyTotal = TimeSpan.Zero; // will be filled in later by processing method CalculateWeeklyTotals()
					
				if ( calcDailyResetTotals == true )
				{
					logSummary.OffDutyStart = EmployeeLogUtilities.CalculateContiguousOffDutyStart(empLog, currentClockTime);
					logSummary.OffDutyEnd = EmployeeLogUtilities.CalculateContiguousOffDutyEnd(empLog);
				}
			}

			return logSummary;
		}

		/// <summary>
		/// Always returns true at present, so every log that exists counts as complete in the
		/// weekly totals.
		/// </summary>
		private bool IsLogComplete(EmployeeLog empLog)
		{
			bool isComplete = true;
			return isComplete;
		}

		private void CalculateWeeklyTotals(User user, System.Collections.Generic.Dictionary<DateTime, LogSummary> logSummaries, LogSummary logSummary)
		{
			DateTime currentLogDate = logSummary.LogDate;
			DateTime dateRangeDate = DateTime.MinValue;
			// For the 60-hour rule set the window covers the current day and the 6 days before it.
			// For the 70-hour rule set it covers 7 days before. Any other rule set starts from
			// DateTime.MinValue, so the loop walks every date up to the current day.
			switch ( logSummary.Ruleset )
			{
				case RuleSetTypeEnum.US60Hour:
					dateRangeDate = currentLogDate.AddDays(-6);
					break;
				case RuleSetTypeEnum.US70Hour:
					dateRangeDate = currentLogDate.AddDays(-7);
					break;
				default:
					break;
			}

			bool resetThresholdOn = logSummary.DriverType == DriverTypeEnum.PropertyCarrying && user.Is34HourResetAllowed;
			TimeSpan weeklyTotal = TimeSpan.Zero;

			LogSummary otherLogSummary = null;
			TimeSpan contiguousTotal = TimeSpan.Zero;

			for ( DateTime otherLogDate = dateRangeDate; otherLogDate.CompareTo(currentLogDate) <= 0; otherLogDate = otherLogDate.AddDays(1.0) )
			{
				if ( logSummaries.ContainsKey(otherLogDate) )
				{
					otherLogSummary = logSummaries[otherLogDate];
					if ( otherLogSummary.IsComplete )
					{
						// Off-duty time at the start of a day joins the off-duty run from the end
						// of the day before. For example, 10 hours at the end of one day plus 24
						// hours the next day gives 34 hours, which triggers the reset.
						contiguousTotal = contiguousTotal.Add(otherLogSummary.OffDutyStart);
						if ( resetThresholdOn && (decimal)contiguousTotal.TotalHours >= WEEKLY_TOTAL_RESET_HOUR_THRESHOLD )
						{
							// since we are past the threhold, any driving/onduty time before that needs to be omitted from the calculations
							weeklyTotal = TimeSpan.Zero;
						}
						// Only a day that is fully off duty keeps the run going. Otherwise the run
						// starts again from the off-duty time at the end of this day.
						if ( (decimal)otherLogSummary.OffDutyStart.TotalHours < 24.0M )
						{
							contiguousTotal = otherLogSummary.OffDutyEnd;
						}
						// The day's own total is added after any reset, so the day that finishes
						// the reset still counts its own hours.
						weeklyTotal = weeklyTotal.Add(otherLogSummary.DailyTotal);
					}
					else
					{
						// if seeing not complete log, clear any calculations up til now
						contiguousTotal = TimeSpan.Zero;
					}
				}
			}
			logSummary.WeeklyTotal = weeklyTotal;
		}
	}
}
