#region Namespace imports

using System;
using System.Linq;
using System.Collections.Generic;

#endregion

namespace GARTEDOR.LogChecker.CalcEngine
{
    /// <summary>
    /// Tracks the OFF and sleeper periods that might still combine into a full break, as a stack of
    /// accumulators with the most recent on top. Whenever a combination is found, the stack
    /// collapses to that combining period alone.
    /// </summary>
    public class SplitSleeperCombination : ICloneable
    {
        /// <summary>
        /// Hours the two combined periods must reach together, e.g. 2 + 8 = 10 under the
        /// property-carrying rules.
        /// </summary>
        internal double FULL_BREAK_HOURS;
        /// <summary>
        /// Minimum length each period must reach to take part in a combination. Shorter periods are
        /// only counted as elapsed shift time.
        /// </summary>
        internal double MIN_OFFDUTY_COMBINABLE_PERIOD_HOURS;
        /// <summary>
        /// A single sleeper period is marked as a full sleeper when it is at least this long and
        /// strictly shorter than the maximum.
        /// </summary>
        internal double MIN_FULL_SLEEPER_PERIOD_HOURS;
        internal double MAX_FULL_SLEEPER_PERIOD_HOURS;
        internal bool CONVERT_SHORT_OFFDUTY_TO_DUTY;
        internal bool ALLOW_OFFDUTY_COMBINATIONS;

        #region Factory methods: FMCSA vs. Canada

        public static SplitSleeperCombination ForPassengerCarryingRules()
        {
            // Argument order is minOffDuty, minSleeper, maxSleeper, fullBreak, so here 2 + 8 = 8
            // is not reachable. A full break therefore needs periods of at least 2 hours that add
            // up to 8 or more.
            return new SplitSleeperCombination(2.0f, 2.0f, 8.0f, 8.0f, false, false);
        }

        /// <summary>
        /// Rules shared by United States 60 and 70 hour rule sets. Regulatory references include:
        ///  o 49CFR 395.3(b)(1) - 8 hour period
        ///  o 49CFR 395.3(b)(2) - 7 or 8 day on-duty period limits
        ///  o 49CFR 395.2 (split sleepers in 14 hour break)
        /// </summary>
        public static SplitSleeperCombination ForPropertyCarryingRules()
        {
            // With a combinable minimum of 2, a full-sleeper band of 8 up to 10, and a full break
            // of 10, an 8-hour sleeper plus a 2-hour off period makes 10. Short OFF time is
            // charged as duty time, and OFF periods may join a combination.
            return new SplitSleeperCombination(2.0f, 8.0f, 10.0f, 10.0f, true, true);
        }

        public static SplitSleeperCombination ForCanadianRules(bool isTeamDriverPresent)
        {
            if (isTeamDriverPresent)
            {
                // Team driving needs both periods to be at least 4 hours long, adding up to 8.
                return new SplitSleeperCombination(4.0f, 4.0f, 8.0f, 8.0f, false, false);
            }
            // A solo driver's full-sleeper band is 8 up to 10, but a full break only needs 2 or
            // more combined hours totalling 10.
            return new SplitSleeperCombination(2.0f, 2.0f, 8.0f, 10.0f, false, false);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initialize a new instance of the parametric split sleeper combination class.
        /// </summary>
        private SplitSleeperCombination(double minOffDuty, double minSleeper, double maxSleeper, double fullBreak, bool convertShortOffDutyPeriods, bool allowOffDutyToCombine)
        {
            MIN_OFFDUTY_COMBINABLE_PERIOD_HOURS = minOffDuty;
            MIN_FULL_SLEEPER_PERIOD_HOURS = minSleeper;
            MAX_FULL_SLEEPER_PERIOD_HOURS = maxSleeper;
            FULL_BREAK_HOURS = fullBreak;
            CONVERT_SHORT_OFFDUTY_TO_DUTY = convertShortOffDutyPeriods;
            ALLOW_OFFDUTY_COMBINATIONS = allowOffDutyToCombine;
            SplitSleeperList = new Stack<SplitSleeperPeriodAccumulator>();
        }

        private Stack<SplitSleeperPeriodAccumulator> SplitSleeperList { get; set; }

        #endregion

        #region ICloneable implementation

        public object Clone()
        {
            SplitSleeperCombination t = new SplitSleeperCombination(
                this.MIN_OFFDUTY_COMBINABLE_PERIOD_HOURS, this.MIN_FULL_SLEEPER_PERIOD_HOURS,
                this.MAX_FULL_SLEEPER_PERIOD_HOURS, this.FULL_BREAK_HOURS,
                this.CONVERT_SHORT_OFFDUTY_TO_DUTY, this.ALLOW_OFFDUTY_COMBINATIONS);

            // ElementAt(0) is the top of the stack, so the loop pushes from the bottom up. This
            // keeps the clone's order the same as the source, and each accumulator is cloned on
            // its own so the copy does not share state.
            for (int i = this.SplitSleeperList.Count - 1; i >= 0; i--)
            {
                SplitSleeperPeriodAccumulator h = this.SplitSleeperList.ElementAt(i);
                t.SplitSleeperList.Push((SplitSleeperPeriodAccumulator)h.Clone());
            }

            return t;
        }

        #endregion

        public void ProcessOnDutyTime(TimeSpan length)
        {
            if (this.SplitSleeperList.Count > 0)
            {
                foreach (SplitSleeperPeriodAccumulator t in this.SplitSleeperList)
                {
                    t.ProcessOnDutyTime(length);
                }
            }
        }

        public void ProcessDriveTime(TimeSpan length)
        {
            if (this.SplitSleeperList.Count > 0)
            {
                foreach (SplitSleeperPeriodAccumulator t in this.SplitSleeperList)
                {
                    t.ProcessDriveTime(length);
                }
            }
        }

        /// <summary>
        /// Returns true when this OFF period completes a full break. In that case the summary's
        /// drive, duty and shift counters have already been replaced by those of the combining
        /// period.
        /// </summary>
        public bool ProcessOffDutyTime(TimeSpan length, HoursOfServiceSummary summary)
        {
            bool isFullBreak = false;

            // When OFF periods cannot combine, OFF time is only added to every open accumulator,
            // and this method never reports a full break.
            if (this.ALLOW_OFFDUTY_COMBINATIONS)
            {
                // Update internal combinable periods array, which includes accumulating long OFF duty time values
                bool requiresNewStack = UpdateOffDutyTime(summary.RecentDutyTimestamp, length);

                // Use stack; may contain multiple accumulators
                if (this.SplitSleeperList.Count > 0)
                {
                    SplitSleeperPeriodAccumulator top = this.SplitSleeperList.Peek();

                    // Attempt to find a compatible sleeper period to combine with
                    isFullBreak = AttemptToCombinePeriods(length, top, summary);

                    // Special case: some countries "double count" off-duty time on the 14-hour duty clock
                    if (requiresNewStack)
                    {
                        // Reset counters to discard counted OFF duty time
                        top.DutyTimeAccumulated = TimeSpan.Zero;
                        top.DriveTimeAccumulated = TimeSpan.Zero;
                    }
                }
            }
            else if (this.SplitSleeperList != null && this.SplitSleeperList.Count > 0)
            {
                // Use simple stack
                foreach (SplitSleeperPeriodAccumulator t in this.SplitSleeperList)
                {
                    t.ProcessOffDutyTime(length);
                }
            }
            return isFullBreak;
        }

        /// <summary>
        /// Same flow as ProcessOffDutyTime, but it always runs, and it can also mark the top period
        /// as a full sleeper before the combination check.
        /// </summary>
        public bool ProcessSleeperTime(TimeSpan length, HoursOfServiceSummary summary)
        {
            bool isFullBreak = false;

            // Update internal combinable periods array, which includes accumulating long SB duty time values
            bool requiresNewStack = UpdateOffDutyTime(summary.RecentDutyTimestamp, length);

            // Use stack; may contain multiple accumulators
            if (this.SplitSleeperList.Count > 0)
            {
                SplitSleeperPeriodAccumulator top = this.SplitSleeperList.Peek();

                double SLEEPER_BREAK_HOURS = length.TotalHours;
                // The upper bound is exclusive, e.g. with 8 to 10, a 10-hour sleeper is not marked
                // as a full sleeper.
                if (SLEEPER_BREAK_HOURS >= this.MIN_FULL_SLEEPER_PERIOD_HOURS
                    && SLEEPER_BREAK_HOURS < this.MAX_FULL_SLEEPER_PERIOD_HOURS)
                {
                    top.IsFullSleeper = true;
                }

                // Attempt to find a compatible sleeper period to combine with
                isFullBreak = AttemptToCombinePeriods(length, top, summary);

                // Special case: some countries "double count" off-duty time on the 14-hour duty clock
                if (requiresNewStack)
                {
                    // Reset counters to discard counted OFF duty time
                    top.DutyTimeAccumulated = TimeSpan.Zero;
                    top.DriveTimeAccumulated = TimeSpan.Zero;
                }
            }
            return isFullBreak;
        }

        /// <summary>
        /// Merges this period into the top accumulator when it has the same start or starts exactly
        /// where that one ends. Otherwise it pushes a new accumulator. Returns true only when a
        /// merged period has reached the combinable minimum.
        /// </summary>
        private bool UpdateOffDutyTime(DateTime dutyTimestamp, TimeSpan length)
        {
            bool requiresNewStack = false;
            bool requiresNewElement = true;

            if (this.SplitSleeperList.Count != 0)
            {
                SplitSleeperPeriodAccumulator acc = this.SplitSleeperList.Peek();

                // Accumulate OFF time for as long as possible - similar to the FMCSA 60/70
                // hour rule algorithms

                if (acc.StartTimestamp == dutyTimestamp)
                {
                    // Same start time; reset accumulated OFF duty time
                    acc.LengthCombinablePeriod = length;
                    requiresNewElement = false;
                }
                else if ((acc.StartTimestamp + acc.LengthCombinablePeriod) == dutyTimestamp)
                {
                    acc.LengthCombinablePeriod += length;
                    requiresNewElement = false;
                }

                // If this period qualifies for combination, set flag - when minimum time 
                // limit reached, skip further processing and wait for next record

                TimeSpan accLength = acc.LengthCombinablePeriod;
                if (!requiresNewElement
                    && accLength.TotalHours >= this.MIN_OFFDUTY_COMBINABLE_PERIOD_HOURS)
                {
                    requiresNewStack = true;
                }
            }

            // If no match found, add new OFF duty period to array
            if (requiresNewElement)
            {
                SplitSleeperPeriodAccumulator newAcc = new SplitSleeperPeriodAccumulator(this);
                newAcc.StartTimestamp = dutyTimestamp;
                newAcc.LengthCombinablePeriod = length;
                this.SplitSleeperList.Push(newAcc);
            }

            // Return true to request new stack be created
            return requiresNewStack;
        }

        /// <summary>
        /// Walks the stack from the top. The first accumulator that combines with the primary
        /// period wins. Accumulators visited before that match still get this sleeper length added
        /// as shift time.
        /// </summary>
        private bool AttemptToCombinePeriods(TimeSpan length, SplitSleeperPeriodAccumulator primarySleeperPeriod, HoursOfServiceSummary summary)
        {
            bool isFullBreak = false;

            foreach (SplitSleeperPeriodAccumulator currentPeriod in this.SplitSleeperList)
            {
                bool rc = currentPeriod.CanCombineForFullBreak(primarySleeperPeriod);

                if (rc)
                {
                    // If combo found, update accumulators in the summary object and collapse
                    // list into one element

                    summary.DriveTimeAccumulated = currentPeriod.DriveTimeAccumulated;
                    summary.DutyTimeAccumulated = currentPeriod.DutyTimeAccumulated;
                    summary.WorkShiftTimeAccumulated = currentPeriod.WorkShiftTimeAccumulated;

                    // Only the primary period remains, so it can serve as the first half of the
                    // next split.
                    this.SplitSleeperList = new Stack<SplitSleeperPeriodAccumulator>();
                    this.SplitSleeperList.Push(primarySleeperPeriod);

                    // Return true to signal full break has been reached
                    isFullBreak = true;

                    break;
                }

                // Reached only when no combination has been found yet, so the period that
                // completes a break is not charged with this length.
                currentPeriod.ProcessSleeperTime(length);
            }

            return isFullBreak;
        }
    }
}
