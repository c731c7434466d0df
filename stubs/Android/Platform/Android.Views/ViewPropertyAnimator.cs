// Stands in for android.view.ViewPropertyAnimator: the target values are set and the listener and end
// action called on the next loop turn (no frames, whatever the duration).
using System;
using System.Collections.Generic;
using Android.Animation;

namespace Android.Views
{
    public class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View view;
        readonly List<Action> changes = new List<Action>();
        Animator.IAnimatorListener listener;
        Java.Lang.IRunnable endAction;
        Java.Lang.IRunnable startAction;
        bool scheduled;
        bool cancelled;

        internal ViewPropertyAnimator(View view)
        {
            this.view = view;
        }

        public long Duration { get; private set; } = 300;

        ViewPropertyAnimator Change(Action change)
        {
            changes.Add(change);
            Schedule();
            return this;
        }

        public ViewPropertyAnimator Alpha(float value) => Change(() => view.Alpha = value);

        public ViewPropertyAnimator AlphaBy(float value) => Change(() => view.Alpha += value);

        public ViewPropertyAnimator ScaleX(float value) => Change(() => view.ScaleX = value);

        public ViewPropertyAnimator ScaleY(float value) => Change(() => view.ScaleY = value);

        public ViewPropertyAnimator TranslationX(float value) => Change(() => view.TranslationX = value);

        public ViewPropertyAnimator TranslationY(float value) => Change(() => view.TranslationY = value);

        public ViewPropertyAnimator Rotation(float value) => Change(() => view.Rotation = value);

        public ViewPropertyAnimator SetDuration(long duration)
        {
            Duration = duration;
            Schedule();
            return this;
        }

        /// <summary>
        /// The delay is ignored in this stub; Android waits this many milliseconds before the
        /// animation starts.
        /// </summary>
        public ViewPropertyAnimator SetStartDelay(long startDelay) => this;

        /// <summary>
        /// Ignored in this stub, since every target value is set at once with no frames in between.
        /// </summary>
        public ViewPropertyAnimator SetInterpolator(ITimeInterpolator interpolator) => this;

        public ViewPropertyAnimator SetListener(Animator.IAnimatorListener listener)
        {
            this.listener = listener;
            return this;
        }

        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable runnable)
        {
            endAction = runnable;
            Schedule();
            return this;
        }

        public ViewPropertyAnimator WithEndAction(Action action) => WithEndAction(new Java.Lang.Runnable(action));

        public ViewPropertyAnimator WithStartAction(Java.Lang.IRunnable runnable)
        {
            startAction = runnable;
            Schedule();
            return this;
        }

        public void Start() => Schedule();

        public void Cancel() => cancelled = true;

        void Schedule()
        {
            if (scheduled)
            {
                return;
            }

            scheduled = true;
            StandIn.MainQueue.Instance.Post(Run);
        }

        void Run()
        {
            if (cancelled)
            {
                return;
            }

            var animator = new ValueAnimator();
            startAction?.Run();
            listener?.OnAnimationStart(animator);
            foreach (var change in changes)
            {
                change();
            }

            listener?.OnAnimationEnd(animator);
            endAction?.Run();
        }
    }
}
