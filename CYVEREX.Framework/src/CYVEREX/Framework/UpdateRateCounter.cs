/*
 * Measures how many updates occur per second and the average length of application updates within
 * that second. Callers bracket each application update with OnBeginApplicationUpdate and
 * OnEndApplicationUpdate, which record its duration, and call UpdateRate once per frame. When the
 * summed deltas reach one second, the frame count becomes CurrentRate and the recorded durations
 * are averaged in milliseconds into AverageUpdateTime. Both accumulators then restart.
 */
namespace CYVEREX.Framework
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using TalriTia.Net.Annotations;

    #endregion
        
    [UsedImplicitly(ImplicitUseKindFlags.InstantiatedNoFixedConstructorSignature, ImplicitUseTargetFlags.WithMembers)]
    public sealed class UpdateRateCounter
    {
        #region Fields

        private readonly List<TimeSpan> applicationUpdateTimes = new List<TimeSpan>();

        private int framesInCurrentSecond;

        private TimeSpan fullSeconds = TimeSpan.Zero;

        private DateTime previousAppUpdateBegin;

        private double averageUpdateTime = 0;

        private int currentRate = 0;

        /// <summary>
        /// Set at construction, so the first UpdateRate delta includes all time before the first
        /// frame.
        /// </summary>
        private DateTime previousUiUpdateBegin = DateTime.Now;

        #endregion

        #region Public Properties

        public int CurrentRate => this.currentRate;

        private void SetCurrentRate(int value)
        {
            this.currentRate = value;
        }

        public double AverageUpdateTime => this.averageUpdateTime;

        private void SetAverageUpdateTime(double value)
        {
            this.averageUpdateTime = value;
        }

        #endregion

        #region Public Methods

        public void OnBeginApplicationUpdate()
        {
            this.previousAppUpdateBegin = DateTime.Now;
        }

        public void OnEndApplicationUpdate()
        {
            var now = DateTime.Now;
            // Needs a preceding OnBeginApplicationUpdate. Without one, the duration is measured
            // from the last begin, or from the default DateTime if there was none.
            var updateTime = now - this.previousAppUpdateBegin;
            this.applicationUpdateTimes.Add(updateTime);
        }

        public void UpdateRate()
        {
            var now = DateTime.Now;
            var deltaTime = now - this.previousUiUpdateBegin;
            this.previousUiUpdateBegin = now;
            this.UpdateRate(deltaTime);
        }

        /// <summary>
        /// The call that completes a second is counted in it. With 100 ms deltas, the 10th call
        /// reports 10.
        /// </summary>
        public void UpdateRate(TimeSpan deltaTime)
        {
            this.fullSeconds += deltaTime;
            ++this.framesInCurrentSecond;
            if (this.fullSeconds.TotalSeconds >= 1.0)
            {
                this.SetCurrentRate(this.framesInCurrentSecond);
                this.framesInCurrentSecond = 0;
                // Time beyond one second is dropped: with deltas of 0.6 s and 0.6 s the reset
                // happens at 1.2 s, and the next second starts again from zero.
                this.fullSeconds = TimeSpan.Zero;

                // For example, durations of 4 ms and 6 ms give 5. With no recorded durations this
                // divides 0 by 0 and gives NaN.
                this.SetAverageUpdateTime(this.applicationUpdateTimes.Sum(a => a.TotalMilliseconds) / this.applicationUpdateTimes.Count);

                this.applicationUpdateTimes.Clear();
            }
        }

        #endregion
    }
}
