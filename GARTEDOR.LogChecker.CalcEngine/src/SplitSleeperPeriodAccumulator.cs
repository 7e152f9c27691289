/*
 * Tracks one run of back-to-back OFF or sleeper time in a SplitSleeperCombination stack, with the
 * duty, drive and work-shift time counted after it. Thresholds and options come from the Parent.
 * When CanCombineForFullBreak pairs two runs, the combination copies the matching accumulator's
 * totals into the HoursOfServiceSummary.
 */
#region Namespace imports

using System;

#endregion

namespace GARTEDOR.LogChecker.CalcEngine
{
    internal class SplitSleeperPeriodAccumulator : ICloneable
    {
        /// <summary>
        /// Clone keeps this same Parent reference instead of copying it.
        /// </summary>
        internal SplitSleeperCombination Parent { get; set; }

        #region Constructors

        internal SplitSleeperPeriodAccumulator(SplitSleeperCombination parent)
        {
            this.Parent = parent;
            this.DriveTimeAccumulated = TimeSpan.Zero;
            this.DutyTimeAccumulated = TimeSpan.Zero;
            // A zero length marks the accumulator as not yet started, so the on-duty, drive and
            // OFF handlers add nothing until UpdateOffDutyTime gives it a length.
            this.LengthCombinablePeriod = TimeSpan.Zero;
            this.StartTimestamp = DateTime.MinValue;
        }

        #endregion

        #region ICloneable implementation

        public object Clone()
        {
            SplitSleeperPeriodAccumulator acc = new SplitSleeperPeriodAccumulator(this.Parent);
            acc.DriveTimeAccumulated = this.DriveTimeAccumulated;
            acc.DutyTimeAccumulated = this.DutyTimeAccumulated;
            acc.LengthCombinablePeriod = this.LengthCombinablePeriod;
            acc.StartTimestamp = this.StartTimestamp;
            acc.IsFullSleeper = this.IsFullSleeper;
            acc.WorkShiftTimeAccumulated = this.WorkShiftTimeAccumulated;
            return acc;
        }

        #endregion


        public DateTime StartTimestamp { get; internal set; }
        /// <summary>
        /// UpdateOffDutyTime extends this when the next status starts exactly at StartTimestamp
        /// plus this length, and replaces it when a status repeats StartTimestamp.
        /// </summary>
        public TimeSpan LengthCombinablePeriod { get; internal set; }
        public TimeSpan DriveTimeAccumulated { get; internal set; }
        public TimeSpan DutyTimeAccumulated { get; internal set; }
        public TimeSpan WorkShiftTimeAccumulated { get; internal set; }
        /// <summary>
        /// Set when one sleeper status lasts at least the parent's minimum full-sleeper hours and
        /// less than its maximum; with property-carrying values that is 8 hours up to, but not
        /// including, 10.
        /// </summary>
        public bool IsFullSleeper { get; internal set; }

        public void ProcessOnDutyTime(TimeSpan length)
        {
            if (this.LengthCombinablePeriod.TotalMinutes > 0)
            {
                this.DutyTimeAccumulated += length;
                this.WorkShiftTimeAccumulated += length;
            }
        }

        public void ProcessDriveTime(TimeSpan length)
        {
            if (this.LengthCombinablePeriod.TotalMinutes > 0)
            {
                this.DriveTimeAccumulated += length;
            }
        }

        public void ProcessOffDutyTime(TimeSpan length)
        {
            if (this.LengthCombinablePeriod.TotalMinutes <= 0)
            {
                return;
            }

            // CASE #1: A short OFF Duty period is interrupted
            if (length.TotalHours < this.Parent.MIN_OFFDUTY_COMBINABLE_PERIOD_HOURS
                && this.Parent.CONVERT_SHORT_OFFDUTY_TO_DUTY)
            {
                // With property-carrying values (2-hour minimum, conversion on), a 1.5-hour OFF
                // status adds 1.5 hours here and to the work shift, while a 3-hour one adds only
                // to the work shift.
                this.DutyTimeAccumulated += length;
            }

            // CASE #2: Any OFF Duty period should be counted towards Work Shift time (14-hour rule)
            this.WorkShiftTimeAccumulated += length;
        }

        /// <summary>
        /// AttemptToCombinePeriods calls this for each accumulator it checks that does not combine,
        /// for OFF statuses as well as sleeper ones.
        /// </summary>
        public void ProcessSleeperTime(TimeSpan length)
        {
            // Only accumulate sleeper periods less than the minimum,
            // because equal to is the end of the combinable period; note
            // that the caller outside this object is responsible for
            // emptying accumulators when this period is reached
            if (length.TotalHours < this.Parent.MIN_OFFDUTY_COMBINABLE_PERIOD_HOURS)
            {
                // Counts toward Work Shift Driving Window; if option enabled, 
                // also counts towards trip time.
                if (this.Parent.CONVERT_SHORT_OFFDUTY_TO_DUTY)
                {
                    this.DutyTimeAccumulated += length;
                }

                this.WorkShiftTimeAccumulated += length;
            }
        }

        public bool CanCombineForFullBreak(SplitSleeperPeriodAccumulator sleepPeriod)
        {
            bool canCombine = false;

            // Exclude identical sleepers
            bool isDifferentPeriod = (this.StartTimestamp != sleepPeriod.StartTimestamp);

            // AttemptToCombinePeriods also checks the top accumulator against itself; the matching
            // StartTimestamp keeps that from counting as a pair.
            if (isDifferentPeriod)
            {
                // IsFullSleeper is only set for sleeper statuses, so two OFF runs alone never
                // combine.
                bool atLeastOneIsFullSleeper = (this.IsFullSleeper || sleepPeriod.IsFullSleeper);
                if (atLeastOneIsFullSleeper)
                {
                    // Both sleeper durations must meet minimum
                    TimeSpan durOne = this.LengthCombinablePeriod;
                    if (durOne.TotalHours >= Parent.MIN_OFFDUTY_COMBINABLE_PERIOD_HOURS)
                    {
                        TimeSpan durTwo = sleepPeriod.LengthCombinablePeriod;
                        if (durTwo.TotalHours >= Parent.MIN_OFFDUTY_COMBINABLE_PERIOD_HOURS)
                        {
                            // Property-carrying example: an 8-hour sleeper run and a 2-hour OFF
                            // run total 10 hours and meet the 10-hour full break. The same sleeper
                            // with a 1.5-hour run fails the 2-hour minimum above.
                            TimeSpan totalDuration = this.LengthCombinablePeriod.Add(sleepPeriod.LengthCombinablePeriod);

                            // Combined sleeper periods must meet hours parameter
                            canCombine = (totalDuration.TotalHours >= this.Parent.FULL_BREAK_HOURS);
                        }
                    }
                }
            }

            return canCombine;
        }
    }
}
