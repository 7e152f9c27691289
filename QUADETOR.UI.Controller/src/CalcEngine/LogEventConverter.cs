/*
 * Turns an employee log's duty-status events into a segment-by-segment reporting form. The events
 * are walked one reporting segment at a time, each segment gets one winning duty status, and
 * consecutive segments with the same status are merged into one event. ConvertLogForReporting
 * drives it: Convert loops GetEventsInNextSegment and GetEventForSegment until no segment is left.
 * Those two calls share _drivingBalance, which Convert resets at the start of each run. The log is
 * changed in place, including its mobile start and end timestamps.
 */
using System;
using System.Collections.Generic;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Utility;

namespace QUADETOR.UI.Controller.CalcEngine
{
    internal class LogEventConverter
	{
		/// <summary>
		/// Driving minutes counted toward segment choices but not yet paid out. GetEventForSegment
		/// adds each driving piece and subtracts a full segment whenever driving wins, so short
		/// driving pieces in several segments can add up until driving claims a segment, and the
		/// balance can go below zero.
		/// </summary>
		private int _drivingBalance = 0;

		public void ConvertLogForReporting(EmployeeLog empLogToConvert)
		{
			// With no events the event array is left as it is, but the mobile timestamps below are
			// still snapped.
			if ( empLogToConvert.LogEventList.LogEvents != null &&
				 empLogToConvert.LogEventList.LogEvents.Length > 0 )
			{
				// place each log event on a 15 min segment with seg#0 starting at the beginning of the "logical" day (5pm previous day)
				// then make one final pass through the generated segmented list and RULE OUT short duration(LT 15min) activity by replacing
				// it with the prevailing duty status.  Standard List<LogEvent> type is used because array is fixed length, List<T> is variable.
				System.Collections.Generic.List<LogEvent> logEvents = new System.Collections.Generic.List<LogEvent>(empLogToConvert.LogEventList.LogEvents);
				System.Collections.Generic.List<LogEvent> segmentedLogEvents = Convert(logEvents, empLogToConvert.LogDate);
				// The log afterwards holds only segment-aligned events, each starting at a segment
				// boundary.
				empLogToConvert.LogEventList.LogEvents = segmentedLogEvents.ToArray();
			}
			// The start snaps back and the end snaps forward to reporting boundaries, matching the
			// segment edges used for the events.
			empLogToConvert.MobileStartTimestamp = ClockUtilities.ConvertToPreviousReportingEventTime(empLogToConvert.MobileStartTimestamp);
			empLogToConvert.MobileEndTimestamp = ClockUtilities.ConvertToNextReportingEventTime(empLogToConvert.MobileEndTimestamp);
		}

		private System.Collections.Generic.List<LogEvent> Convert(System.Collections.Generic.List<LogEvent> logEvents, DateTime logDate)
		{
			System.Collections.Generic.List<LogEvent> segmentedEvents = new System.Collections.Generic.List<LogEvent>();

			// Reset per run so driving minutes left from an earlier log don't tilt this log's
			// first segments.
			_drivingBalance = 0;

			DateTime snapLogStartTime = EmployeeLogUtilities.CalculateLogStartTime(logDate);

			// add one additional day to calculate end of day one (yesterday) and start of day two (yesterday night today morn)
			snapLogStartTime = snapLogStartTime.AddHours(24);

			System.Collections.Generic.List<LogEvent> eventsInThisSegment = null;
			LogEvent workEvent = null;
			DateTime previousSegmentStartTime = DateTime.MinValue;
			DateTime previousSegmentEndTime = DateTime.MinValue;
			DateTime segmentStartTime = DateTime.MinValue;
			DateTime segmentEndTime = DateTime.MinValue;

			bool exitOuterLoop = false;
			while ( !exitOuterLoop )
			{
				// Each call starts from the previous segment's bounds; both start as
				// DateTime.MinValue, so the first call opens the segment around the earliest
				// event. An empty list ends the loop.
				eventsInThisSegment = GetEventsInNextSegment(logEvents, previousSegmentStartTime, previousSegmentEndTime, out segmentStartTime, out segmentEndTime);
				if ( eventsInThisSegment != null &&
					 eventsInThisSegment.Count > 0 )
				{
					workEvent = GetEventForSegment(eventsInThisSegment, segmentStartTime, segmentEndTime);
					if ( workEvent != null )
					{
						// workEvent.StartTime is the segment start here, so segments starting at
						// or after the cutoff (log start time plus 24 hours) are dropped, yet the
						// loop keeps walking segments until the events run out.
						if ( workEvent.StartTime.CompareTo(snapLogStartTime) < 0 )
						{
							if ( segmentedEvents.Count > 0 )
							{
								LogEvent eventPreviouslyAdded = segmentedEvents[segmentedEvents.Count - 1];
								// Only a change of status adds an event, so Driving, Driving,
								// OnDuty segments yield two events, the first starting at the
								// first Driving segment.
								if ( eventPreviouslyAdded.DutyStatusEnum != workEvent.DutyStatusEnum )
								{
									segmentedEvents.Add(workEvent);
								}
							}
							else
							{
								segmentedEvents.Add(workEvent);
							}
						}
					}

					previousSegmentStartTime = segmentStartTime;
					previousSegmentEndTime = segmentEndTime;
				}
				else
				{
					exitOuterLoop = true;
				}
			}

			return segmentedEvents;
		}

		/// <summary>
		/// Collects the events that bear on the segment after the previous one: first the event
		/// already in force at the segment start, then every event starting before the segment end.
		/// It relies on logEvents being in ascending start order, since it stops at the first event
		/// past the segment end.
		/// </summary>
		private System.Collections.Generic.List<LogEvent> GetEventsInNextSegment(System.Collections.Generic.List<LogEvent> logEvents,
			DateTime previousSegmentStartTime,
			DateTime previousSegmentEndTime,
			out DateTime segmentStartTime,
			out DateTime segmentEndTime)
		{
			System.Collections.Generic.List<LogEvent> eventsInThisSegment = new System.Collections.Generic.List<LogEvent>();
			segmentStartTime = DateTime.MinValue;
			segmentEndTime = DateTime.MinValue;

			LogEvent lastKnownLogEvent = null;
				
			foreach ( LogEvent ev in logEvents )
			{
				if ( ev.StartTime > previousSegmentStartTime )
				{
					// An event that started inside the previous segment makes the next segment
					// begin right at the previous end. With 15-minute boundaries, previous [8:00,
					// 8:15) and Driving at 8:05 give [8:15, 8:30).
					if ( ev.StartTime <= previousSegmentEndTime )
					{
						if ( segmentStartTime == DateTime.MinValue )
						{
							segmentStartTime = previousSegmentEndTime;
							segmentEndTime = ClockUtilities.ConvertToNextReportingEventTime(segmentStartTime);
						}
					}
				}
				if ( ev.StartTime >= previousSegmentEndTime )
				{
					if ( segmentStartTime == DateTime.MinValue )
					{
						// Otherwise the segment jumps to the boundaries around this event,
						// skipping time with no new event. With Driving at 8:05 and OnDuty at
						// 10:07, after [8:15, 8:30) the next segment is [10:00, 10:15); merging
						// keeps Driving in force across the gap.
						segmentStartTime = ClockUtilities.ConvertToPreviousReportingEventTime(ev.StartTime);
						segmentEndTime = ClockUtilities.ConvertToNextReportingEventTime(ev.StartTime);
					}
					if ( eventsInThisSegment.Count == 0 )
					{
						// The event in force at the segment start goes first, so
						// GetEventForSegment can weigh the part of the segment before the first
						// new event.
						if ( lastKnownLogEvent != null )
						{
							eventsInThisSegment.Add(lastKnownLogEvent);
						}
					}
					// Breaking here leaves later events for later calls.
					if ( ev.StartTime >= segmentEndTime )
					{
						break;
					}
					eventsInThisSegment.Add(ev);
				}
				lastKnownLogEvent = ev;
			}

			// check the situation where a prevailing duty status (such as driving) is not yet expired but no new duty
			// status has been logged.  
			if ( eventsInThisSegment.Count == 0 && lastKnownLogEvent != null )
			{
				// When nothing new starts, the last event is carried into the segment after the
				// one it started in, and no further. OnDuty at 10:07 yields [10:00, 10:15) and
				// [10:15, 10:30); the next call returns empty and Convert stops.
				DateTime reportingTime = ClockUtilities.ConvertToPreviousReportingEventTime(lastKnownLogEvent.StartTime);
				if ( reportingTime.CompareTo(previousSegmentStartTime) == 0 )
				{
					eventsInThisSegment.Add(lastKnownLogEvent);
				}
				if ( segmentStartTime == DateTime.MinValue )
				{
					segmentStartTime = previousSegmentEndTime;
					segmentEndTime = ClockUtilities.ConvertToNextReportingEventTime(segmentStartTime);
				}
			}

			return eventsInThisSegment;
		}

		/// <summary>
		/// Picks the duty status that held longest within the segment and returns a new event
		/// stamped with the segment start; returns null for an empty list.
		/// </summary>
		private LogEvent GetEventForSegment(System.Collections.Generic.List<LogEvent> logEvents, DateTime startTimeOfSegment, DateTime endTimeOfSegment)
		{
			LogEvent rightEvent = null;
			TimeSpan rightEventDuration = TimeSpan.MinValue;

			if ( logEvents.Count == 0 )
			{
				// during status must always be present - the dashboard or "logical day" data
				// will be out of bounds with no data if no event is found for the evaluated time period.
				return null;
			}
			else if ( logEvents.Count == 1 )
			{
				// only a single event indicates unchanged duty status during the evaluated interval
				rightEvent = logEvents[0];
				rightEventDuration = endTimeOfSegment.Subtract(startTimeOfSegment);
				if ( rightEvent.DutyStatusEnum == DutyStatusEnum.Driving )
				{
					// A lone driving event adds the whole segment length here, and the same length
					// is subtracted below, so the balance is unchanged.
					_drivingBalance += (int)rightEventDuration.TotalMinutes;
					rightEventDuration = new TimeSpan(0, _drivingBalance, 0);
				}
			}
			else if ( logEvents.Count > 1 )
			{
				LogEvent ev = null;
				DateTime evStartTime = DateTime.MinValue;
				TimeSpan durationInMinutes;
				TimeSpan offDutyDuration = new TimeSpan(0, 0, 0);
				TimeSpan sleeperDuration = new TimeSpan(0, 0, 0);
				TimeSpan onDutyDuration = new TimeSpan(0, 0, 0);
				for ( int i = 0; i < logEvents.Count; i++ )
				{
					ev = logEvents[i];
					evStartTime = ev.StartTime;
					// A carried-in event may have started before the segment; only its part inside
					// the segment counts.
					if ( evStartTime.CompareTo(startTimeOfSegment) < 0 )
					{
						evStartTime = startTimeOfSegment;
					}

					if ( i + 1 < logEvents.Count )
					{
						LogEvent nextEv = logEvents[i+1];
						durationInMinutes = nextEv.StartTime.Subtract(evStartTime);
					}
					else
					{
						durationInMinutes = endTimeOfSegment.Subtract(evStartTime);
					}
						
					// Same-status pieces add up within the segment, so off-duty pieces of 3 and 4
					// minutes compete as 7. Driving instead uses the running balance across
					// segments.
					switch ( ev.DutyStatusEnum )
					{
						case DutyStatusEnum.OffDuty:
							durationInMinutes = durationInMinutes.Add(offDutyDuration);
							offDutyDuration = durationInMinutes;
							break;
						case DutyStatusEnum.Sleeper:
							durationInMinutes = durationInMinutes.Add(sleeperDuration);
							sleeperDuration = durationInMinutes;
							break;
						case DutyStatusEnum.Driving:
							_drivingBalance += (int)durationInMinutes.TotalMinutes;
							durationInMinutes = new TimeSpan(0, _drivingBalance, 0);
							break;
						case DutyStatusEnum.OnDuty:
							durationInMinutes = durationInMinutes.Add(onDutyDuration);
							onDutyDuration = durationInMinutes;
							break;
						default:
							break;
					}
						
					// The longest wins, and ties go to driving. In [10:00, 10:15), with Driving in
					// force until 10:07 and OnDuty from 10:07, Driving scores 7 and OnDuty 8, so
					// OnDuty wins and the balance keeps 7. If a later segment has 6 driving
					// minutes against 9 on duty, driving scores 13 and wins, and the balance
					// becomes 13 - 15 = -2.
					if ( rightEvent == null )
					{
						rightEventDuration = durationInMinutes;
						rightEvent = ev;
					}
					else if ( durationInMinutes.CompareTo(rightEventDuration) > 0 )
					{
						rightEventDuration = durationInMinutes;
						rightEvent = ev;
					}
					else if ( durationInMinutes.CompareTo(rightEventDuration) == 0 )
					{
						if ( ev.DutyStatusEnum == DutyStatusEnum.Driving )
						{
							rightEventDuration = durationInMinutes;
							rightEvent = ev;
						}
					}
				}
			}

			// re-create the rightful event with rightful start and end times (era day boundaries).
			LogEvent eventForSegment = new LogEvent();
			// Only status, location and validation flag are taken from the chosen event.
			eventForSegment.DutyStatusEnum = rightEvent.DutyStatusEnum;
			eventForSegment.StartTime = startTimeOfSegment;
			eventForSegment.Location = rightEvent.Location;
			eventForSegment.IsStartTimeValidated = rightEvent.IsStartTimeValidated;

			if ( eventForSegment.DutyStatusEnum == DutyStatusEnum.Driving )
			{
				// A winning driving segment pays out its full length from the balance, even if
				// fewer driving minutes fell inside it.
				TimeSpan drivingDuration = endTimeOfSegment.Subtract(startTimeOfSegment);
				_drivingBalance -= (int)drivingDuration.TotalMinutes;
			}

			return eventForSegment;
		}
	}
}
